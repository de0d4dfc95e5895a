/*
 * Drives a mini-boss that moves to a random point, then fires three widening waves two seconds
 * apart: three, five and seven bullets from its own position. The last wave calls Idle, whose
 * tween completion calls Attack again, so the cycle repeats. Each delayed wave checks
 * activeInHierarchy, and TakeUntilDisable also drops the timers when the object is disabled.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy19 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    public BulletEnemy19 bullet;
    Pool<BulletEnemy19> poolBullet;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy19>(bullet);
    }

    public override void Init(bool movePath)
    {
        tweener.Kill();
        base.Init(movePath);
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
            Idle();
        SetMiniBoss();
    }

    void Attack()
    {
        if (isMoveDown) return;
        for (int i = 0; i < 3; i++)
        {
            // Offsets of i - 1, i - 2 and i - 3 centre each wave on zero: -1 to 1, then -2 to 2,
            // then -3 to 3.
            poolBullet.Spawn().Init(transform.position, i - 1);
        }
        Observable.Timer(System.TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(_ =>
        {
            if (!gameObject.activeInHierarchy) return;
            for (int i = 0; i < 5; i++)
            {
                poolBullet.Spawn().Init(transform.position, i - 2);
            }
            Observable.Timer(System.TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(__ =>
            {
                if (!gameObject.activeInHierarchy) return;
                for (int i = 0; i < 7; i++)
                {
                    poolBullet.Spawn().Init(transform.position, i - 3);
                }
                // The next move starts only after the seven-bullet wave has fired.
                Idle();
            });
        });
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }

    void Idle()
    {
        tweener = transform.DOMove(new Vector3(Random.Range(-2f, 2f), Random.Range(0f, 4f)), Random.Range(2f, 3f)).OnComplete(() =>
        {
            if (!gameObject.activeInHierarchy) return;
            Attack();
        });

    }

}
