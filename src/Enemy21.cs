/*
 * Drives a mini-boss that moves to a random point, loops its attack animation and fires one bullet
 * per Spine event. It returns to Idle after the third event. Init registers EventAttack as _event,
 * and idAttack counts the shots of the current attack.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy21 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_ATTACK;

    public BulletEnemy21 bullet;
    Pool<BulletEnemy21> poolBullet;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy21>(bullet);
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

    /// <summary>
    /// Starts at -1 so the three shots of an attack get indices -1, 0 and 1. Idle resets it before
    /// each move.
    /// </summary>
    int idAttack = -1;

    public void EventAttack(string strEvent)
    {
        poolBullet.Spawn().Init(transform.position, idAttack);
        idAttack++;
        // Trace: shots with ids -1, 0 and 1 are fired, the counter reaches 2 after the third shot,
        // and Idle starts the next move.
        if (idAttack >= 2) Idle();
    }

    void Attack()
    {
        // With isMoveDown set the attack animation never starts, so no events fire and Idle is not
        // reached again.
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
        idAttack = -1;
        ChangeStage(STATE_IDLE, true);
        tweener = transform.DOMove(new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 4f)), Random.Range(2f, 3f)).OnComplete(() =>
        {
            if (!gameObject.activeInHierarchy) return;
            Attack();
        });

    }

}
