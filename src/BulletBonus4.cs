using UnityEngine;

/// <summary>
/// Bonus weapon 4: one heavy shot straight up (its weight is the prefab's damage).
/// </summary>
public class BulletBonus4 : Bullet
{
    public void Init(Vector3 pos)
    {
        Init(pos, 0);
    }
}
