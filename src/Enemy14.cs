/*
 * Drives an enemy that wanders to random points and, after each arrival, takes four objects from
 * EnemyManager's Enemy14Pool: two at trnLeft and two at trnRight. Idle's tween completion calls
 * Attack, then waits four to five seconds before calling Idle again, so moves and releases
 * alternate. Init starts this loop only when _movePath is false.
 */
using DG.Tweening;
using Spine.Unity;
using UniRx;
using UnityEngine;

public class Enemy14 : Enemy
{
    [SpineAnimation]
    public string STATE_IDLE;
    Tweener tweener;

    public Transform trnLeft;
    public Transform trnRight;
    

    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        // Scale is assigned rather than multiplied, so repeated Init calls always leave it at 2.
        transform.localScale = Vector3.one * 2f;
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
            Idle();
    }

    void Attack()
    {
        if (isMoveDown) return;
        if (!gameObject.activeInHierarchy) return;
       
        EnemyManager.instance.Enemy14Pool().Init(trnLeft.position);
        EnemyManager.instance.Enemy14Pool().Init(trnLeft.position);

        EnemyManager.instance.Enemy14Pool().Init(trnRight.position);
        EnemyManager.instance.Enemy14Pool().Init(trnRight.position);
    }

    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }

    void Idle()
    {
        tweener = transform.DOMove(new Vector3(Random.Range(-3f, 3f), Random.Range(-4f, 4f)), Random.Range(2.5f, 4f)).OnComplete(()=>
        { 
            Attack();
            Observable.Timer(System.TimeSpan.FromSeconds(Random.Range(4f, 5f))).TakeUntilDisable(this).Subscribe(_ =>
            {
                // Idle itself has no guard, so the loop ends here once the object is inactive.
                if (!gameObject.activeInHierarchy) return;
                Idle();
            });
        });
    }

}
