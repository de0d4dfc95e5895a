/*
 * Drives a mini-boss that moves to a random point over one to two seconds, switches to its attack
 * animation and fires one bullet when the animation raises a Spine event. Init registers
 * EventAttack as _event. Each such event shoots and calls Idle, which restores the idle animation
 * and starts the next move.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy22 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_ATTACK;
    public BulletEnemy22 bullet;
    Pool<BulletEnemy22> poolBullet;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy22>(bullet);
    }

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        _event = EventAttack;
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
            Idle();
        SetMiniBoss();
    }

    public void EventAttack(string strEvent)
    {
        poolBullet.Spawn().Init(transform.position, 0);
        print("Attack");
        // Calling Idle here starts the next move from the first shot of each attack.
        Idle();
    }

    void Attack()
    {
        // With isMoveDown set the attack animation never starts, so no event arrives and the cycle
        // stops.
        if (isMoveDown) return;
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
        tweener = transform.DOMove(new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 4f)), Random.Range(1f, 2f)).OnComplete(() =>
        {
            if (!gameObject.activeInHierarchy) return;
            Attack();
        });
    }

}
