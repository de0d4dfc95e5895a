using UnityEngine;

/// <summary>
/// At the player, 20 degrees a place off.
/// </summary>
public class BulletEnemy21 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Aim(index * 20f);
    }
}
