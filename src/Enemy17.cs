/*
 * Drives a mini-boss that moves to a random point and fires a fan of six to eight bullets from
 * trnCenter. It then waits four to five seconds and moves again. Idle's tween completion starts
 * Attack and a timer that calls Idle, so the cycle continues until the object is inactive.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy17 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    public BulletEnemy17 bullet;
    Pool<BulletEnemy17> poolBullet;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy17>(bullet);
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
        if (transform.CheckOut()) return;
        // The int overload excludes the upper bound, so numberBullet is 6, 7 or 8.
        int numberBullet = Random.Range(6, 9);
        for (int i = 0; i < numberBullet; i++)
        {
            // Integer halving centres the indices on zero: 7 bullets give -3 to 3, 6 give -3 to 2,
            // and 8 give -4 to 3.
            poolBullet.Spawn().Init(trnCenter.position, i - numberBullet / 2);
        }
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }

    void Idle()
    {
        tweener = transform.DOMove(new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 4f)), Random.Range(2.5f, 4f)).OnComplete(() =>
        {
            if (!gameObject.activeInHierarchy) return;
            Attack();
            Observable.Timer(System.TimeSpan.FromSeconds(Random.Range(4f, 5))).TakeUntilDisable(this).Subscribe(_ =>
            {
                Idle();
            });
        });

    }

}
