using UnityEngine;

/// <summary>
/// Bonus weapon 3: a rapid stream straight up, each bullet slightly off by its place.
/// </summary>
public class BulletBonus3 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Turn(Vector3.up, (index - 1) * 3f);
    }
}
