/*
 * A wandering enemy that switches between a burst attack and an attack driven by animation events.
 * Idle tweens it to a random point. When it arrives, Attack1 fires two five-bullet spreads one
 * second apart, and half a second later Attack2 loops the attack animation. Each Spine event from
 * that animation reaches CallbackEvent, which fires one straight bullet and returns to Idle after
 * the third, so the cycle repeats. countAttack2 is the shot counter shared by Attack2 and
 * CallbackEvent.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class Enemy24 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_ATTACK;
    private Pool<BulletEnemy24> poolBullet;
    public BulletEnemy24 bullet;
    public Bullet bullet2;
    private Pool<Bullet> poolBullet2;
    public Transform trnGun;
    Tweener tweener;
    /// <summary>
    /// Counts shots in the current attack animation; Attack2 resets it, and it is reset again after
    /// the third shot.
    /// </summary>
    int countAttack2;

    void Awake()
    {
        poolBullet = new Pool<BulletEnemy24>(bullet);
        poolBullet2 = new Pool<Bullet>(bullet2);
    }

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        // Kills any wander tween left from an earlier use of this enemy before a new cycle can
        // start.
        tweener.Kill();
        // Sends animation events to CallbackEvent; the event name is not checked, so every event
        // counts as a shot.
        _event = CallbackEvent;
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
        {
            Idle();
        }
    }
    void CallbackEvent(string strEvent)
    {
        Bullet bullet = poolBullet2.Spawn();
        bullet.Init(trnGun.position, 0);
        bullet._speed = 12;
        // Copies the enemy's current scale, including any sign, onto the bullet.
        bullet.transform.localScale = transform.localScale;
        countAttack2++;
        // Example: the first and second events only fire; the third resets the counter to 0 and
        // calls Idle.
        if (countAttack2 >= 3)
        {
            countAttack2 = 0;
            Idle();
        }
    }
    public void Attack1()
    {
        if (isMoveDown) return;
        ChangeStage(STATE_IDLE, true);
        for (int i = 0; i < 5; i++)
        {
            poolBullet.Spawn().Init1(trnCenter.position, i);
        }
        // The delayed volleys end when the enemy is pooled or killed.
        Observable.Timer(TimeSpan.FromSeconds(1)).TakeUntilDisable(this).Subscribe(_ =>
        {
            // Skips the second spread, and with it Attack2, if the enemy was deactivated during
            // the one-second wait.
            if (!gameObject.activeInHierarchy) return;
            for (int i = 0; i < 5; i++)
            {
                poolBullet.Spawn().Init1(trnCenter.position, i, false);
            }
            Observable.Timer(TimeSpan.FromSeconds(0.5f)).TakeUntilDisable(this).Subscribe(__ =>
            {
                Attack2();
            });
        });
    }
    public void Attack2()
    {
        if (isMoveDown) return;
        if (!gameObject.activeInHierarchy) return;
        countAttack2 = 0;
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
        tweener = transform.DOMove(new Vector3(UnityEngine.Random.Range(-3f, 3), UnityEngine.Random.Range(-1f, 4)), UnityEngine.Random.Range(2.5f, 4f)).OnComplete(() =>
        {
            Attack1();
        });
    }
}
