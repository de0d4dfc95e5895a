using UnityEngine;

/// <summary>
/// Three fanning outward from a side gun: down-left from the left gun (leftGun true), down-right
/// from the right one.
/// </summary>
public class BulletEnemy25 : Bullet
{
    public void Init1(Vector3 pos, int i, bool leftGun = true)
    {
        Fire(pos);
        direction = Turn(Forward, (leftGun ? -1 : 1) * (15f + i * 15f));
    }
}
