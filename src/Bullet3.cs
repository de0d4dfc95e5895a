using DG.Tweening;
using UnityEngine;

/// <summary>
/// Player3's bullet: Type1 flies at the angle Quaternions[0]; Type2 swerves from Quaternions[0]
/// to Quaternions[1] over its first half second.
/// </summary>
public class Bullet3 : Bullet
{
    Tweener turn;

    public void Init(Player3.InfoSpawBulletPlayer3 info, Vector3 pos)
    {
        turn.Kill();
        float[] angles = info.Quaternions;
        InfoSpawBulletPlayer bullet = new InfoSpawBulletPlayer();
        bullet.Pos = info.Pos;
        bullet.Angle = angles[0];
        bullet.Damage = info.Damage;
        bullet.Sprite = info.Sprite;
        InitBulletPlayer(bullet, pos, 0);
        if (info.TypeBullet3 == Player3.TypeBullet3.Type2)
            turn = DOTween.To(a => direction = Turn(Vector3.up, a), angles[0], angles[1], 0.5f);
    }
}
