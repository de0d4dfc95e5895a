using UnityEngine;

/// <summary>
/// Aimed at the player.
/// </summary>
public class BulletEnemy13 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Aim(0);
    }
}
