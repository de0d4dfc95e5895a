/*
 * A wandering enemy that fires from two guns on Spine events. Idle tweens it to a random point,
 * and on arrival Attack1 loops the attack animation. Each event fires three bullets, from the left
 * gun for EVENT_GUN1 or from the right gun for any other name. After eight events, count resets
 * and Idle starts the next move.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class Enemy25 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_ATTACK;
    [SpineEvent]
    public string EVENT_GUN1;
    [SpineEvent]
    public string EVENT_GUN2;
    private Pool<BulletEnemy25> poolBullet;
    public BulletEnemy25 bullet;
    public Transform trnGunLeft;
    public Transform trnGunRight;
    Tweener tweener;
    /// <summary>
    /// Counts events in the current attack; Init resets it, and so does the eighth event.
    /// </summary>
    int count;

    void Awake()
    {
        poolBullet = new Pool<BulletEnemy25>(bullet);
    }

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        count = 0;
        _event = CallbackEvent;
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
        {
            Idle();
        }
    }
    void CallbackEvent(string strEvent)
    {
        for (int i = 0; i < 3; i++)
        {
            // The third argument is true only for EVENT_GUN1, so Init1 is told which side fired.
            poolBullet.Spawn().Init1(strEvent == EVENT_GUN1 ? trnGunLeft.position : trnGunRight.position, i, strEvent == EVENT_GUN1);
        }
        count++;
        // Example: events 1 to 7 only fire; event 8 fires, resets count to 0 and restarts the
        // wander.
        if (count >= 8)
        {
            count = 0;
            Idle();
        }
    }
    public void Attack1()
    {
        if (isMoveDown) return;
        // Skips the attack if the enemy was deactivated before the wander tween finished.
        if (!gameObject.activeInHierarchy) return;
        ChangeStage(STATE_ATTACK, true);
    }
    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }
    void Idle()
    {
        ChangeStage(STATE_IDLE, true);
        tweener = transform.DOMove(new Vector3(UnityEngine.Random.Range(-3f, 3), UnityEngine.Random.Range(-1f, 4)), UnityEngine.Random.Range(3f, 5f)).OnComplete(() =>
        {
            Attack1();
        });
    }
}
