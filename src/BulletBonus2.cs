using UnityEngine;

/// <summary>
/// Bonus weapon 2: a narrow fan of three, 10 degrees apart.
/// </summary>
public class BulletBonus2 : Bullet
{
    protected override Vector3 Direction(int index)
    {
        return Turn(Vector3.up, (index - 1) * 10f);
    }
}
