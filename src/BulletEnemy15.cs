using UnityEngine;

/// <summary>
/// Four bullets in a downward fan, 20 degrees apart.
/// </summary>
public class BulletEnemy15 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Turn(Forward, (index - 1.5f) * 20f);
    }
}
