/*
 * A wandering enemy whose attack-animation events spawn bullets through BulletEnemy6Manager. When
 * it is not on a path, Idle tweens it to a random point. When the tween's step completes, Attack
 * waits 2 to 3.5 seconds, loops the attack animation for two seconds, pauses the stored tween and
 * calls Idle.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.Events;
using UniRx;

public class Enemy8 : Enemy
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
    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        _event = EventAttack;
        // Path enemies also enter Idle, which sets the idle animation but starts no tween or
        // attack.
        Idle();
    }
    void Idle()
    {
        if (!this) return;
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
        {
            tweener = transform.DOMove(new Vector3(
                UnityEngine.Random.Range(-3f, 3),
                UnityEngine.Random.Range(-4f, 4)),
                UnityEngine.Random.Range(2.5f, 4f)).OnStepComplete(() =>
            {
                // A DOMove tween has one loop unless set otherwise, so Attack runs once per
                // completed move.
                if (tweener.Loops() == 1)
                {
                    Attack();
                }
            });
        }
    }
    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }
    public void EventAttack(string strEvent)
    {
        // One bullet per event at the gun, whatever the event name.
        EnemyManager.instance.BulletEnemy6Manager.SpawBullet(trnGun.position, 1);
    }
    void Attack()
    {
        if (isMoveDown) return;
        if (!this) return;
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            ChangeStage(STATE_ATTACK, true);
            Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(__ =>
            {
                // Pauses whatever tween is stored before Idle assigns a new one.
                tweener.Pause();
                Idle();
            });
        });
    }
}
