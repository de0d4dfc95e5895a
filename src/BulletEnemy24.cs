using UnityEngine;

/// <summary>
/// Five in a downward fan 20 degrees apart; the second volley (firstVolley false) is shifted
/// half a step.
/// </summary>
public class BulletEnemy24 : Bullet
{
    public void Init1(Vector3 pos, int i, bool firstVolley = true)
    {
        Fire(pos);
        direction = Turn(Forward, (i - 2) * 20f + (firstVolley ? 0 : 10f));
    }
}
