/*
 * Drives a mini-boss that moves to random points and fires one or two bullets from its own
 * position after each arrival, with no pause before moving on. Idle calls Attack when the tween
 * completes, and Attack calls Idle again.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy18 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    public BulletEnemy18 bullet;
    Pool<BulletEnemy18> poolBullet;
    Tweener tweener;

    private void Awake()
    {
        poolBullet = new Pool<BulletEnemy18>(bullet);
    }

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
            Idle();
        SetMiniBoss();
    }

    void Attack()
    {
        if (isMoveDown) return;
        // Random.Range(1, 3) yields 1 or 2. With 1 bullet the index is 0; with 2 the indices are
        // -1 and 0.
        int numberBullet = Random.Range(1, 3);
        for (int i = 0; i < numberBullet; i++)
        {
            poolBullet.Spawn().Init(transform.position, i - numberBullet / 2);
        }
        // An early return on isMoveDown skips this call, and that is what ends the move-and-fire
        // loop.
        Idle();
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }

    void Idle()
    {
        tweener = transform.DOMove(new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 4f)), Random.Range(.8f, 4f)).OnComplete(() =>
        {
            if (!gameObject.activeInHierarchy) return;
            Attack();
        });

    }

}
