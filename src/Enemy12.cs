/*
 * Drives a Spine-animated enemy that drifts to random points and fires from two guns. Init
 * restarts the cycle through Idle. Idle's tween completion starts Attack, which waits a random
 * delay, loops the attack animation for two seconds, then pauses the tween and calls Idle again.
 * Bullets come only from EventAttack, which Start registers as _event, so shots follow the
 * animation's Spine events. Setting isMoveDown through Default stops the cycle at the next Idle or
 * Attack.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy12 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_MOVE;
    [SpineAnimation]
    public string STATE_ATTACK;
    [SpineEvent]
    public string EVENT_ATTACK1;
    [SpineEvent]
    public string EVENT_ATTACK2;
    public Transform trnGun1;
    public Transform trnGun2;
    Tweener tweener;
    public BulletEnemy12 bullet;
    public Pool<BulletEnemy12> poolBullet;

    public override void Start()
    {
        base.Start();
        poolBullet = new Pool<BulletEnemy12>(bullet);
        // EventAttack receives Spine events through this delegate, and that is the only place
        // bullets are spawned.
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
        // Delayed callbacks can arrive after the object is destroyed, so they stop here.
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
        // Each gun has its own event name, so one attack animation can fire from trnGun1 and
        // trnGun2 separately. Other event names spawn nothing.
        if (strEvent == EVENT_ATTACK1)
            poolBullet.Spawn().Init(trnGun1.position, 1);

        else if (strEvent == EVENT_ATTACK2)
            poolBullet.Spawn().Init(trnGun2.position, 1);
    }

    void Attack()
    {
        if (!this) return;
        if (isMoveDown) return;
        // TakeUntilDisable drops both timers when the enemy is disabled, so a disabled enemy gets
        // no late attack or Idle callback.
        Observable.Timer(System.TimeSpan.FromSeconds(Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            ChangeStage(STATE_ATTACK, true);

            Observable.Timer(System.TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(__ =>
            {
                tweener.Pause();
                Idle();
            });

        });

    }

   
}
