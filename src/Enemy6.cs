/*
 * A wandering enemy with two guns. Each Spine event from its attack animation fires one bullet
 * from each gun through BulletEnemy6Manager. Idle tweens it to a random point when it is not on a
 * path. On arrival, Attack waits 2 to 3.5 seconds, loops the attack animation for two seconds and
 * returns to Idle.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using UnityEngine.Events;
using UniRx;

public class Enemy6 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_ATTACK;
    [SpineEvent]
    public string EVENT_ATTACK;
    [SpineSlot]
    public string trn;
    public Transform trnGun1;
    public Transform trnGun2;
    Tweener tweener;
    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        _event = EventAttack;
        // Idle runs even for path enemies, but then only sets the idle animation and starts no
        // attack cycle.
        Idle();
    }
    public void EventAttack(string strEvent)
    {
        // Two bullets per event, one at each gun, whatever the event name.
        EnemyManager.instance.BulletEnemy6Manager.SpawBullet(trnGun1.position, 1);
        EnemyManager.instance.BulletEnemy6Manager.SpawBullet(trnGun2.position, 1);
    }
    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }
    void Idle()
    {
        // Stops callbacks that arrive after the object has been destroyed.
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
        // The inner callbacks do not recheck isMoveDown, so a move-down during the wait still
        // plays one attack.
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            ChangeStage(STATE_ATTACK, true);
            Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(__ =>
            {
                Idle();
            });
        });
    }
}
