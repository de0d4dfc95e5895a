/*
 * Drives a single-gun Spine enemy that drifts to a random point, waits, plays its attack animation
 * for two seconds and drifts again. Init calls Idle, whose tween step completion starts Attack.
 * Attack's nested timers then return to Idle. Each Spine event routed through _event to
 * EventAttack spawns one pooled bullet at trnGun. Default sets isMoveDown, which stops Idle before
 * it moves and Attack before it schedules anything.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy13 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_MOVE;
    [SpineAnimation]
    public string STATE_ATTACK;
    [SpineEvent]
    public string EVENT_ATTACK;
    public Transform trnGun;
    Tweener tweener;

    public BulletEnemy13 bullet;
    public Pool<BulletEnemy13> poolBullet;

    public override void Start()
    {
        base.Start();
        poolBullet = new Pool<BulletEnemy13>(bullet);
        _event = EventAttack;
    }

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        Idle();
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }


    void Idle()
    {
        if (!this) return;
        ChangeStage(STATE_IDLE, true);
        if (isMoveDown) return;
        if (!_movePath)
            tweener = transform.DOMove(new Vector3(Random.Range(-3f, 3f), Random.Range(-4f, 4f)), Random.Range(2.5f, 4f)).OnStepComplete(() =>
            {
                if (tweener.Loops() == 1) Attack();
            });
    }

    public void EventAttack(string strEvent)
    {
        // The event name is not checked, so every event the attack animation raises fires a
        // bullet.
        poolBullet.Spawn().Init(trnGun.position, 1);
    }

    void Attack()
    {
        if (isMoveDown) return;
        if (!this) return;
        Observable.Timer(System.TimeSpan.FromSeconds(Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            ChangeStage(STATE_ATTACK, true);

            Observable.Timer(System.TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(__ =>
            {
                // Pausing holds the previous tween in place. Idle assigns a new one only when
                // _movePath is false.
                tweener.Pause();
                Idle();
            });
        });

    }

}
