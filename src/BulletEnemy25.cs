using UnityEngine;

/// <summary>
/// Three fanning outward from a side gun: down-left from the left gun (b true), down-right
/// from the right one.
/// </summary>
public class BulletEnemy25 : Bullet
{
    public void Init1(Vector3 pos, int i, bool b = true)
    {
        Fire(pos);
        direction = Turn(Forward, (b ? -1 : 1) * (15f + i * 15f));
    }
}
