using UnityEngine;

/// <summary>
/// Straight down from either gun.
/// </summary>
public class BulletEnemy12 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Forward;
    }
}
