/*
 * Drives an enemy that moves to a random point, plays its attack animation, takes four or five
 * Enemy1 instances from EnemyManager's Enemy23Pool at trnCenter and orders each to attack. Three
 * seconds later it calls Idle, whose tween completion calls Attack, so the cycle repeats until the
 * object is inactive.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy23 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_ATTACK;
    Tweener tweener;

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
            Idle();
    }

    void Attack()
    {
        if (isMoveDown) return;
        if (!gameObject.activeInHierarchy) return;
        ChangeStage(STATE_ATTACK, true);
        // The int overload excludes 6, so four or five enemies are released.
        int numberEnemy = Random.Range(4, 6);
        for (int i = 0; i < numberEnemy; i++)
        {
            Enemy1 enemy = EnemyManager.instance.Enemy23Pool() as Enemy1;
            enemy.Init(trnCenter.position);
            enemy.Attack();
        }
        // When isMoveDown is set, Attack returns before reaching this timer, so the cycle stops.
        Observable.Timer(System.TimeSpan.FromSeconds(3)).TakeUntilDisable(this).Subscribe(_ =>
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
        tweener = transform.DOMove(new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(-3f, 4f)), Random.Range(2.5f, 4f)).OnComplete(Attack);
    }

}
