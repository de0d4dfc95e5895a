/*
 * An enemy that wanders and, at intervals, loops an attack animation whose Spine events spawn
 * bullets through BulletEnemy5Manager. When it is not on a path, Idle tweens it to a random point.
 * Attack then waits 2 to 3.5 seconds, plays the attack animation for two seconds and calls Idle
 * again.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.Events;
using UniRx;

public class Enemy5 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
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
        // Path-following instances never reach Idle from here, so no attack cycle starts for them.
        if (!_movePath)
        {
            Idle();
        }
    }
    public void EventAttack(string strEvent)
    {
        // One bullet per event at the gun, whatever the event name.
        EnemyManager.instance.BulletEnemy5Manager.SpawBullet(trnGun.position, 1);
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
        tweener = transform.DOMove(new Vector3(UnityEngine.Random.Range(-3f, 3), UnityEngine.Random.Range(-4f, 4)), UnityEngine.Random.Range(2.5f, 4f)).OnComplete(() =>
        {
            Attack();
        });
    }
    void Attack()
    {
        if (isMoveDown) return;
        if (!this) return;
        // Example: the enemy arrives, waits 3 seconds, plays the attack for 2 seconds, then starts
        // a new wander about 5 seconds after arriving.
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            ChangeStage(STATE_ATTACK, true);
            Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(x =>
            {
                Idle();
            });
        });
    }
}
