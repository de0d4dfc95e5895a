/*
 * Character that fires a volley every TimeAttack seconds while the shared attack flag is on, the
 * object is active and timeScale is above zero. Each volley spawns one pooled bullet for each
 * entry in the settings of the current bullet level.
 */
using UniRx;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player1 : Character
{
    [Serializable]
    public class Settings
    {
        public List<InfoSpawBulletPlayer> LevelsBulletPlayer1;
    }

    public Transform trnGun;
    public Bullet bullet;
    public Pool<Bullet> poolBullet;

    public Settings[] _settings;

    int _levelBullet;

    public float TimeAttack = 2f;

    void Awake()
    {
        poolBullet = new Pool<Bullet>(bullet);
        poolEffBullet = new Pool<ParticleSystem>(effBullet);
    }
    void Start()
    {
        Observable.Interval(TimeSpan.FromSeconds(TimeAttack)).Where(_ => PlayerController._isAttack && gameObject.activeInHierarchy && Time.timeScale > 0).Subscribe(_ =>
        {
            // The level is _countBullet minus one, clamped to the settings range. A _countBullet
            // of 0 or 1 gives level 0, and 5 with three settings gives level 2.
            _levelBullet = Mathf.Clamp(PlayerController.instance._countBullet - 1, 0, _settings.Length - 1);
            SoundManager.instance.PlayerShooter1();
            foreach (var item in _settings[_levelBullet].LevelsBulletPlayer1)
            {
                poolBullet.Spawn().InitBulletPlayer(item, trnGun.position,_levelBullet);
            }
        }).AddTo(this);
    }
}
