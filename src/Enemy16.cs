/*
 * Drives a mini-boss that moves to a random point, with x from -2 to 2 and y from 0 to 4, and
 * fires a four-bullet burst from trnGun. It then waits four to five seconds and repeats. Idle's
 * tween completion starts both the attack and the timer that calls Idle. TakeUntilDisable drops
 * that timer when the object is disabled.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy16 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    Pool<BulletEnemy16> poolBullet;
    public BulletEnemy16 bullet;

    public Transform trnGun;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy16>(bullet);
    }



    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
            Idle();
        SetMiniBoss();
    }

    void Attack()
    {
        if (isMoveDown) return;
        // No burst is fired while CheckOut reports true for this transform, but the next move is
        // still scheduled.
        if (transform.CheckOut()) return;
        for (int i = 0; i < 4; i++)
        {
            // The four bullets receive indices 0, 1, 2 and 3.
            poolBullet.Spawn().Init(trnGun.position, i);
        }
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }

    void Idle()
    {
        tweener = transform.DOMove(new Vector3(Random.Range(-2f, 2f), Random.Range(0f, 4f)), Random.Range(2.5f, 4f)).OnComplete(() =>
        {
            // An inactive object neither fires nor schedules another move, which ends the loop.
            if (!gameObject.activeInHierarchy) return;
            Attack();
            Observable.Timer(System.TimeSpan.FromSeconds(Random.Range(4f, 5f))).TakeUntilDisable(this).Subscribe(_ =>
            {
                Idle();
            });
        });
    }

}
