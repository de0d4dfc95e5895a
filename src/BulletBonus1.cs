using UnityEngine;

/// <summary>
/// Bonus weapon 1: leaves the ship at the angle its volley gives it.
/// </summary>
public class BulletBonus1 : Bullet
{
    public void Init(int i, Transform trn, float angle)
    {
        Fire(trn.position);
        direction = Turn(Vector3.up, angle);
    }
}
