/*
 * An enemy that wanders and, at intervals, loops an attack animation whose Spine events spawn
 * bullets through the shared EnemyManager. Idle tweens it to a random point when it is not
 * following a path. On arrival, Attack waits 4 to 6 seconds, plays the attack animation, and after
 * two more seconds returns to Idle.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.Events;
using UniRx;

public class Enemy4 : Enemy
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
        // The wander tween is killed before base.Init runs.
        tweener.Kill();
        base.Init(movePath);
        _event = EventAttack;
        // Idle is always called; on a path it only sets the idle animation and starts no tween, so
        // no attack cycle begins.
        Idle();
    }
    public void EventAttack(string strEvent)
    {
        // Every event, whatever its name, spawns one bullet at the gun.
        EnemyManager.instance.BulletEnemy4Manager.SpawBullet(trnGun.position, 1);
    }
    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }
    void Idle()
    {
        // Unity's bool conversion is false for a destroyed object, so callbacks arriving after
        // destruction stop here.
        if (!this) return;
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
        {
            tweener = transform.DOMove(new Vector3(UnityEngine.Random.Range(-3f, 3), UnityEngine.Random.Range(-4f, 4)), UnityEngine.Random.Range(2.5f, 4f)).OnComplete(() =>
            {
                Attack();
            });
        }
    }
    void Attack()
    {
        if (isMoveDown) return;
        if (!this) return;
        // The inner callbacks have no isMoveDown check, so a move-down during the wait still
        // attacks once; the timers end when the enemy is pooled or killed.
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(4f, 6f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            ChangeStage(STATE_ATTACK, true);
            Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(x =>
            {
                Idle();
            });
        });
    }
}
