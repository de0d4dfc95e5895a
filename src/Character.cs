/*
 * Base class for the playable characters. Init shows or hides the object. Attack sets the static
 * PlayerController._isAttack flag, which the subclasses' firing loops read. SpawmEffect places a
 * pooled hit particle for 1.5 seconds. Subclasses create poolEffBullet in their Awake, which
 * SpawmEffect depends on.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;

public class Character : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation skAni;
    public ParticleSystem effBullet;
    public Pool<ParticleSystem> poolEffBullet;

    public Color colorWing;

    public virtual void Init(bool isEnable)
    {
        gameObject.SetActive(isEnable);
    }
    public virtual void Attack(bool isAttack)
    {
        PlayerController._isAttack = isAttack;
    }
    public void SpawmEffect(Vector3 pos)
    {
        var eff = poolEffBullet.Spawn();
        eff.transform.position = pos;
        eff.gameObject.SetActive(true);
        Observable.Timer(TimeSpan.FromSeconds(1.5f)).Subscribe(_ =>
        {
            eff.gameObject.SetActive(false);
        });
    }
}
