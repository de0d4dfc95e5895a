using UnityEngine;

/// <summary>
/// At the player, 15 degrees a place off.
/// </summary>
public class BulletEnemy18 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Aim(index * 15f);
    }
}
