/*
 * Drives a mini-boss that moves to a random point with y from 0 to 4 and fires a four-bullet burst
 * from trnGun. It then waits four to five seconds and moves again. Awake builds the bullet pool
 * from the prefab when the object is created. Default sets isMoveDown, which makes later attacks
 * return without firing while the move timer keeps running.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy15 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    Pool<BulletEnemy15> poolBullet;
    public BulletEnemy15 bullet;

    public Transform trnGun;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy15>(bullet);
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
        // No burst is fired while CheckOut reports true for this transform.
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
        tweener = transform.DOMove(new Vector3(Random.Range(-3f, 3f), Random.Range(0f, 4f)), Random.Range(2.5f, 4f)).OnComplete(() =>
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
