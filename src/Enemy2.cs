/*
 * Drives an enemy that drifts between random points for as long as it lives. When isAttack is set,
 * it also fires single bullets on a repeating Invoke timer. The first shot comes one to four
 * seconds after Init, and each later one three to ten seconds after the previous.
 */
using Spine.Unity;
using UnityEngine;
using UniRx;
using DG.Tweening;

public class Enemy2 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    public BulletEnemy2 bullet;
    Pool<BulletEnemy2> poolBullet;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy2>(bullet);
    }

    void Attack()
    {
        if (isMoveDown) return;
        if (!gameObject.activeInHierarchy)
        {
            // Cancelling the pending call stops the shooting chain when the object is inactive.
            CancelInvoke(nameof(Attack));
            return;
        }
        // When CheckOut reports true the shot is skipped, but the next one is still scheduled.
        if (!transform.CheckOut())
            poolBullet.Spawn().Init(transform.position, 2);
        Invoke(nameof(Attack), Random.Range(3f, 10f));
    }
    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        ChangeStage(STATE_IDLE, true);
        if (isAttack)
            Invoke(nameof(Attack), Random.Range(1f, 4f));
        if (!_movePath)
            Idle();
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }

    void Idle()
    {
        // The tween calls Idle on completion, so movement never stops on its own.
        tweener = transform.DOMove(new Vector3(Random.Range(-3f, 3f), Random.Range(-4f, 4f)), Random.Range(2.5f, 4f)).OnComplete(Idle);
    }

}
