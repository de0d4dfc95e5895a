/*
 * Pet that fires a bullet of its own type from _trnGun every TimeAttack seconds while enabled. It
 * deactivates itself once more than LifeTimeDefault seconds of scaled time pass after Init. The
 * global hideObject callback also hides it.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;
using System;

public class Pet : MonoBehaviour
{
    public TypePet _typePet;
    public Spine.Unity.SkeletonAnimation _skAni;
    public Transform _trnGun;
    public BulletPet _bulletPet;
    public Pool<BulletPet> poolBulletPet;
    public float LifeTimeDefault = 1;
    public float TimeAttack = 1;

    bool _isEnable = false;
    float delta = 0;
    Action<int> hide;
    void Awake()
    {
        poolBulletPet = new Pool<BulletPet>(_bulletPet);
        // The interval is created once in Awake, so changing TimeAttack later does not change the
        // rate. It keeps ticking while the pet is hidden, and _isEnable blocks the shots.
        Observable.Interval(TimeSpan.FromSeconds(TimeAttack)).Where(_ => _isEnable).Subscribe(_ =>
        {
            poolBulletPet.Spawn().Init(_typePet, _trnGun.position);
           
        }).AddTo(this);
        hide = _ => Hide();
        GameManager.hideObject += hide;
    }

    void OnDestroy()
    {
        GameManager.hideObject -= hide;
    }
    public void Init(){
        _isEnable = true;
        delta = 0;
        gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        // Update runs only while the object is active, so delta counts active time only, and Init
        // resets it to zero.
        delta += Time.deltaTime;
        if (delta > LifeTimeDefault)
        {
            _isEnable = false;
            gameObject.SetActive(false);
        }
    }
    public void Hide(){
        _isEnable = false;
        gameObject.SetActive(false);
    }
}
