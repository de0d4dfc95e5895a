/*
 * Drives AttackBulletBonus's patterns on its own timer. Init picks the bonus type and runs it for
 * 20 seconds. Every 0.15 seconds while active, it takes 0.15 off timeEnable and fires a burst. The
 * burst is five calls for patterns 1 to 3, one call for pattern 4 and none for Bullet5.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAttackBulletBonus : MonoBehaviour
{
    public Transform _trnGun;

    public float timeEnable;
    public bool _isActive;
    TypeBonus _typeBonus;

    public AttackBulletBonus attackBulletBonus;

    void Awake()
    {
        //time action 0.15f;
        Observable.EveryUpdate().Buffer(TimeSpan.FromSeconds(0.15f)).Where(_ => _isActive).Subscribe(_ =>
        {
            // Max pins the time at exactly 0, so the equality check is met. 20 seconds last about
            // 134 ticks. The switch below still fires a burst on the tick that ends the bonus.
            timeEnable = Mathf.Max(0, timeEnable - 0.15f);
            if (timeEnable == 0)
            {
                _isActive = false;
                PlayerController.instance.GetCharacter().Attack(true);
            }
            switch (_typeBonus)
            {
                case TypeBonus.Bullet1:

                    for (int i = 0; i < 5; i++)
                        attackBulletBonus.SetBullet1();
                    break;
                case TypeBonus.Bullet2:
                   
                    for (int i = 0; i < 5; i++)
                        attackBulletBonus.SetBullet2();
                    break;
                case TypeBonus.Bullet3:
                 
                    for (int i = 0; i < 5; i++)
                        attackBulletBonus.SetBullet3();
                    break;
                case TypeBonus.Bullet4:
                    attackBulletBonus.SetBullet4();

                    break;
                case TypeBonus.Bullet5:
                 
                    break;
            }
        }).AddTo(this);
    }
    public void Init(TypeBonus typeBonus)
    {
        _typeBonus = typeBonus;
        _isActive = true;
        timeEnable = 20;
    }
}
