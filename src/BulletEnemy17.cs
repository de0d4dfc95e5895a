using UnityEngine;

/// <summary>
/// A wide downward fan, 20 degrees a place (places centred on zero).
/// </summary>
public class BulletEnemy17 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Turn(Forward, index * 20f);
    }
}
