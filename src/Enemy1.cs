/*
 * Drives one pooled enemy. If it is not on a path, it tweens to a random spot and then calls
 * Attack; if it is on a path and isAttack is set, it schedules Attack 2 to 5 seconds later. Attack
 * dives at the player's position with a small random offset, then spawns a pooled attack effect
 * there and calls SetDie.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Small foe: drifts once, then dives at the player and strikes where it lands, which spends it.
/// </summary>
public class Enemy1 : Enemy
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
        if (!_movePath)
            tweener = transform.DOMove(new Vector3(Random.Range(-3f, 3f), Random.Range(0f, 4f)), Random.Range(2f, 3f)).OnComplete(Attack);
        else if (isAttack)
            Invoke(nameof(Attack), Random.Range(2f, 5f));
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }

    public void Attack()
    {
        // Attack can arrive by Invoke or by a tween callback after the enemy was set to move down
        // or was deactivated, so both cases end it here.
        if (isMoveDown) return;
        if (!gameObject.activeInHierarchy) return;
        transform.DOKill();
        ChangeStage(STATE_ATTACK, true);
        Vector3 target = PlayerController.instance.transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-0.5f, 0.5f));
        tweener = transform.DOMove(target, Random.Range(0.8f, 1.5f)).OnComplete(() =>
        {
            EnemyManager.instance.poolEnemy1Attack.Spawn().Init(transform.position);
            SetDie();
        });
    }
}
