using UnityEngine;

/// <summary>
/// A dense downward fan, 12 degrees a place (places centred on zero).
/// </summary>
public class BulletEnemy19 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Turn(Forward, index * 12f);
    }
}
