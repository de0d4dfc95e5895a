/*
 * An enemy that drifts from one random point to the next without stopping. On a coin flip at Init,
 * it also fires single bullets at random intervals. Attack reschedules itself with Invoke,
 * separate from the movement tween chain.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class Enemy3 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    Tweener tweener;
    public BulletEnemy2 bullet;
    private Pool<BulletEnemy2> poolBullet;

    void Awake()
    {
        poolBullet = new Pool<BulletEnemy2>(bullet);
    }
    void Attack()
    {
        if (isMoveDown) return;
        if (!gameObject.activeInHierarchy)
        {
            // Breaks the Invoke chain once the object is inactive.
            CancelInvoke("Attack");
            return;
        }
        // Fires only while transform.CheckOut() returns false, but reschedules either way.
        if (!transform.CheckOut())
        {
            poolBullet.Spawn().Init(transform.position, 2);
        }
        Invoke("Attack", UnityEngine.Random.Range(3f, 10));
    }

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        ChangeStage(STATE_IDLE, true);
        // The integer Range excludes its maximum, so it yields 0 or 1 and about half of Inits
        // schedule attacks.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            Invoke("Attack", UnityEngine.Random.Range(1f, 4f));
        }
        if (!_movePath)
        {
            Idle();
        }
    }
    void Idle()
    {
        // OnComplete calls Idle again, so the wander repeats until the tween is killed.
        tweener = transform.DOMove(new Vector3(UnityEngine.Random.Range(-3f, 3), UnityEngine.Random.Range(-4f, 4)), UnityEngine.Random.Range(2.5f, 4f)).OnComplete(() =>
        {
            Idle();
        });
    }
    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }
}
