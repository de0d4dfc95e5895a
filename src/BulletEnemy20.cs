using UnityEngine;

/// <summary>
/// Three around the player, 25 degrees apart.
/// </summary>
public class BulletEnemy20 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Aim((index - 1) * 25f);
    }
}
