/*
 * A wandering enemy with two attack phases. Idle tweens it to a random point, and Attack1 then
 * loops the first attack animation. Its events fire three bullets each from guns chosen by count
 * parity. After four events it returns to the idle pose, and two seconds later Attack2 plays the
 * second animation, firing three centre bullets 0.4 seconds apart. Two seconds after that, Idle
 * restarts the cycle. count is shared across events and reset in Init.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class Enemy26 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_ATTACK;
    [SpineAnimation]
    public string STATE_ATTACK_2;
    [SpineEvent]
    public string EVENT_GUN;
    private Pool<BulletEnemy25> poolBullet;
    public BulletEnemy25 bullet;
    private Pool<Bullet> poolBullet2;
    public Bullet bullet2;
    public Transform trnGunLeft;
    public Transform trnGunRight;
    Tweener tweener;
    int count;

    void Awake()
    {
        poolBullet = new Pool<BulletEnemy25>(bullet);
        poolBullet2 = new Pool<Bullet>(bullet2);
    }

    public override void Init(bool movePath)
    {
        // Kills the stored wander tween and any other tween on the transform before base Init
        // runs.
        tweener.Kill();
        transform.DOKill();
        base.Init(movePath);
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
            // Example: count 0 fires left, 1 right, 2 left, 3 right; the fourth event then resets
            // count.
            poolBullet.Spawn().Init1(count % 2 == 0 ? trnGunLeft.position : trnGunRight.position, i, count % 2 == 0);
        }
        count++;
        if (count >= 4)
        {
            count = 0;
            ChangeStage(STATE_IDLE, true);
            // The timer ends when the enemy is pooled or killed; Attack2 guards only on isMoveDown.
            Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(_ =>
            {
                Attack2();
            });
        }
    }
    public void Attack1()
    {
        if (isMoveDown) return;
        ChangeStage(STATE_ATTACK, true);
    }
    public void Attack2()
    {
        if (isMoveDown) return;
        ChangeStage(STATE_ATTACK_2, true);
        // Delays of 0, 0.4 and 0.8 seconds are computed as each timer is created.
        for (int i = 0; i < 3; i++)
        {
            Observable.Timer(TimeSpan.FromSeconds(0.4f * i)).TakeUntilDisable(this).Subscribe(_ =>
            {
                // A bullet is skipped if the enemy was deactivated before its timer fired.
                if (!gameObject.activeInHierarchy) return;
                poolBullet2.Spawn().Init(trnCenter.position, 0);
            });
        }
        // Idle follows two seconds after Attack2 starts, whether or not all three bullets were
        // fired.
        Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(_ =>
        {
            Idle();
        });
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
