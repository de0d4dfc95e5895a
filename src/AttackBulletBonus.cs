/*
 * Fires one of four bonus bullet patterns from this object's position for 15 seconds after Init.
 * Awake builds a pool for each bullet prefab and four UniRx intervals. Each interval fires only
 * while attack is set and typeBonus matches its pattern, so only the chosen pattern shoots. AddTo
 * ends the intervals when this object is destroyed. Init shows the wing animation, turns off the
 * character's normal attack and starts a timer that undoes both. The global hideObject callback
 * clears attack and hides the wing, and OnDestroy removes that callback.
 */
using Spine.Unity;
using UnityEngine;
using System;
using UniRx;

public class AttackBulletBonus : MonoBehaviour
{
    public BulletBonus1 bullet1;
    public BulletBonus2 bullet2;
    public BulletBonus3 bullet3;
    public BulletBonus4 bullet4;
    Pool<BulletBonus1> poolBullet1;
    Pool<BulletBonus2> poolBullet2;
    Pool<BulletBonus3> poolBullet3;
    Pool<BulletBonus4> poolBullet4;
    public bool attack = false;
    /// <summary>
    /// Number of bullets in the next SetBullet1 fan. It grows by one on each volley and wraps from
    /// 8 back to 3.
    /// </summary>
    int CountBullet1 = 3;
    public TypeBonus typeBonus;

    float timeEnable;
    IDisposable timer;
    Action<int> hide;


    public SkeletonAnimation SkeAniWing;

    void Awake()
    {
        poolBullet1 = new Pool<BulletBonus1>(bullet1);
        poolBullet2 = new Pool<BulletBonus2>(bullet2);
        poolBullet3 = new Pool<BulletBonus3>(bullet3);
        poolBullet4 = new Pool<BulletBonus4>(bullet4);
        // The four patterns repeat every 0.1, 0.2, 0.06 and 0.3 seconds. The intervals keep
        // ticking at all times, and the Where filter decides whether a tick fires.
        Observable.Interval(TimeSpan.FromSeconds(0.1f)).Where(_ => attack && typeBonus == TypeBonus.Bullet1).Subscribe(x =>
        {
            SetBullet1();
        }).AddTo(this);
        Observable.Interval(TimeSpan.FromSeconds(0.2f)).Where(_ => attack && typeBonus == TypeBonus.Bullet2).Subscribe(x =>
        {
            SetBullet2();
        }).AddTo(this);
        Observable.Interval(TimeSpan.FromSeconds(0.06f)).Where(_ => attack && typeBonus == TypeBonus.Bullet3).Subscribe(x =>
        {
            SetBullet3();
        }).AddTo(this);
        Observable.Interval(TimeSpan.FromSeconds(0.3f)).Where(_ => attack && typeBonus == TypeBonus.Bullet4).Subscribe(x =>
        {
            SetBullet4();
        }).AddTo(this);
        hide = _ =>
        {
            attack = false;
            SkeAniWing.gameObject.SetActive(false);
        };
        GameManager.hideObject += hide;
        SkeAniWing.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        GameManager.hideObject -= hide;
    }

    public void SetBullet1()
    {
        // The fan always spans 80 degrees. With 4 bullets the step is 20 degrees, with 3 it is
        // about 26.7 degrees.
        var angleStep = 80f / CountBullet1;
        SoundManager.instance.PlayerBullet1Bonus();
        for (int i = 0; i < CountBullet1; i++)
        {
            // Centres the fan on zero using integer division. For 4 bullets, (i - 2) * 20 + 10
            // gives -30, -10, 10 and 30. For 3 bullets, (i - 1) * 26.7 gives about -26.7, 0 and
            // 26.7.
            poolBullet1.Spawn().Init(i, transform, (i - CountBullet1 / 2) * angleStep + (CountBullet1 % 2 == 0 ? angleStep / 2 : 0));
        }
        CountBullet1++;
        if (CountBullet1 > 8)
            CountBullet1 = 3;
    }

    public void SetBullet2()
    {
        SoundManager.instance.PlayerBullet2Bonus();
        for (int i = 0; i < 3; i++)
        {
            poolBullet2.Spawn().Init(i, transform.position + new Vector3(0, 0.5f));
        }
    }
    public void SetBullet3()
    {
        
        // The int overload of Random.Range excludes its upper bound, so each call spawns 2 or 3
        // bullets.
        var count = UnityEngine.Random.Range(2, 4);

        for (int i = 0; i < count; i++)
        {
            
            // Each bullet starts at a random point 0.2 units either side of centre and 0.7 to 1
            // unit above it.
            poolBullet3.Spawn().Init(i, transform.position + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(0.7f,1f)));
        }
    }
    public void SetBullet4()
    {
        poolBullet4.Spawn().Init(transform.position + new Vector3(0, 0.5f));
    }

    public void Init(TypeBonus type)
    {
        typeBonus = type;
        timeEnable = 15;
        attack = true;
        SkeAniWing.gameObject.SetActive(true);
        // The normal weapon is stopped while the bonus runs and started again when the 15 second
        // timer ends; a bonus picked up meanwhile drops the earlier timer.
        PlayerController.instance.GetCharacter().Attack(false);
        if (timer != null)
            timer.Dispose();
        timer = Observable.Timer(TimeSpan.FromSeconds(timeEnable)).Subscribe(_ =>
        {
            SkeAniWing.gameObject.SetActive(false);
            attack = false;
            PlayerController.instance.GetCharacter().Attack(true);
        });
    }
}
