/*
 * Drives a mini-boss that moves to a random point, fires three bullets from trnCenter with indices
 * 0, 1 and 2, waits four to five seconds and moves again. Idle's tween completion calls Attack,
 * then schedules Idle on a timer that TakeUntilDisable drops when the object is disabled.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy20 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    public BulletEnemy20 bullet;
    Pool<BulletEnemy20> poolBullet;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy20>(bullet);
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
        // With isMoveDown set no bullets fire, but the timer in Idle still brings the enemy back
        // to Idle.
        if (isMoveDown) return;
        int numberBullet = 3;
        for (int i = 0; i < numberBullet; i++)
        {
            poolBullet.Spawn().Init(trnCenter.position, i);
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
            // An inactive object neither fires nor schedules another move, which ends the loop.
            if (!gameObject.activeInHierarchy) return;
            Attack();
            Observable.Timer(System.TimeSpan.FromSeconds(Random.Range(4f, 5))).TakeUntilDisable(this).Subscribe(_ =>
            {
                Idle();
            });
        });

    }

}
