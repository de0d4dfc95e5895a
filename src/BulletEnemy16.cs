using UnityEngine;

/// <summary>
/// Four bullets in a fan around the player, 15 degrees apart.
/// </summary>
public class BulletEnemy16 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Aim((index - 1.5f) * 15f);
    }
}
