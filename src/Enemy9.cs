/*
 * Two behaviours, chosen by _movePath. A free wanderer tweens to random points, and after each
 * move Attack only waits 2 to 3.5 seconds plus another 2 before wandering again, firing nothing. A
 * path-following enemy with isAttack set instead schedules Attack1, which fires single bullets and
 * reschedules itself every 3 to 10 seconds with Invoke.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class Enemy9 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_MOVE;
    Tweener tweener;
    public BulletEnemy2 bullet;
    private Pool<BulletEnemy2> poolBullet;
    void Awake()
    {
        poolBullet = new Pool<BulletEnemy2>(bullet);
    }
    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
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
                // With the default single loop, this runs Attack once per completed move.
                if (tweener.Loops() == 1)
                {
                    Attack();
                }
            });
        }
        else
        {
            // Only path-following enemies with isAttack set start firing; the first shot comes 1
            // to 4 seconds after Idle.
            if (isAttack) Invoke("Attack1", UnityEngine.Random.Range(1f, 4f));
        }
    }
    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }
    void Attack1()
    {
        if (isMoveDown) return;
        if (!gameObject.activeInHierarchy)
        {
            // Breaks the Invoke chain once the object is inactive.
            CancelInvoke("Attack1");
            return;
        }
        if (!transform.CheckOut())
        {
            // Fires only while transform.CheckOut() returns false, but reschedules either way.
            poolBullet.Spawn().Init(transform.position, 2);
        }
        Invoke("Attack1", UnityEngine.Random.Range(3f, 10));
    }
    void Attack()
    {
        if (isMoveDown) return;
        if (!this) return;
        // No animation change or bullet happens in this chain; it only delays the next wander.
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(__ =>
            {
                tweener.Pause();
                Idle();
            });
        });
    }
}
