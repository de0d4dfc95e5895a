/*
 * An enemy that wanders, then dashes toward the player and back. After each wander, Attack1 waits,
 * saves the position in oldPos, plays the first attack animation and tweens to a point near the
 * player. After another random wait the dash is paused, and Attack2, after 1 to 1.5 seconds,
 * tweens back to oldPos while playing the second attack animation. Idle is handed to ChangeStage
 * as the way back into the wander cycle. The single tweener field is reassigned by each phase.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UniRx;
using Spine.Unity;
using Spine;
using UnityEngine.Events;

public class Enemy7 : Enemy
{

    [SpineAnimation]
    public string STATE_IDLE;
    [SpineAnimation]
    public string STATE_MOVE;
    [SpineAnimation]
    public string STATE_ATTACK1;
    [SpineAnimation]
    public string STATE_ATTACK2;
    /// <summary>
    /// Position saved just before the dash; Attack2 uses it as the return target.
    /// </summary>
    public Vector3 oldPos;
    Tweener tweener;
    public override void Init(bool movePath)
    {
        base.Init(movePath);
        tweener.Kill();
        Idle();
    }
    void Attack2()
    {
        if (isMoveDown) return;
        if (!this) return;
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(1f, 1.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            tweener = transform.DOMove(oldPos, 1f);
            tweener.Play();
            // Idle is passed to ChangeStage here; this is the only route from the attack phases
            // back to Idle.
            ChangeStage(STATE_ATTACK2, true, Idle);
            tweener.SetLoops(1);
        });
    }
    public override void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
        ChangeStage(STATE_IDLE, true);
    }
    void Idle()
    {
        if (!this) return;
        ChangeStage(STATE_IDLE, true);
        if (!_movePath)
        {
            tweener = transform.DOMove(new Vector3(
                UnityEngine.Random.Range(-3f, 3),
                UnityEngine.Random.Range(-4f, 4)),
                UnityEngine.Random.Range(2.5f, 4f)).OnStepComplete(() =>
            {
                // Loops() returns the configured loop count, which is 1 for this tween, so the
                // check passes when its single step ends.
                if (tweener.Loops() == 1)
                {
                    Attack1();
                }
            });
        }
    }
    void Attack1()
    {
        if (isMoveDown) return;
        if (!this) return;
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(_ =>
        {
            oldPos = transform.position;
            ChangeStage(STATE_ATTACK1, true);
            // Target example: the player's position plus x within ±0.3 and y from 0 to 0.4,
            // reached in 0.5 to 1 second.
            tweener = transform.DOMove(PlayerController.instance.transform.position +
                new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(0f, 0.4f)),
                UnityEngine.Random.Range(0.5f, 1f));
            Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(2f, 3.5f))).TakeUntilDisable(this).Subscribe(__ =>
            {
                // Pausing halts a dash still under way when the timer fires, before the return
                // move begins.
                tweener.Pause();
                Attack2();
            });

        });
    }
}
