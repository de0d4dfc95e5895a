/*
 * Character that fires a volley every _timeAttack seconds while the shared attack flag is on, the
 * object is active and timeScale is above zero. The level's settings list gives each Bullet3 its
 * own type, sprite, damage, offset and rotation values through InfoSpawBulletPlayer3. The level is
 * _countBullet minus one, clamped to the settings range.
 */
using UniRx;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player3 : Character
{
    [Serializable]
    public class Settings
    {
        public List<InfoSpawBulletPlayer3> LevelsBulletPlayer3;
    }
    [Serializable]
    public struct InfoSpawBulletPlayer3
    {
        public TypeBullet3 TypeBullet3;
        public Sprite Sprite;
        public float Damage;
        public Vector3 Pos;
        public float[] Quaternions;
    }
    public enum TypeBullet3
    {
        Type1, Type2
    }

    public Settings[] _settings;
    public int _levelBullet;
    public float _timeAttack;

    public Transform _trnGun;
    public Bullet3 bullet3;
    public Pool<Bullet3> poolBullet3;

    void Awake()
    {
        poolBullet3 = new Pool<Bullet3>(bullet3);
        poolEffBullet = new Pool<ParticleSystem>(effBullet);
    }

    void Start()
    {
        // _timeAttack is read once in Start, so later changes do not alter the firing rate.
        Observable.Interval(TimeSpan.FromSeconds(_timeAttack)).Where(_ => PlayerController._isAttack && gameObject.activeInHierarchy && Time.timeScale > 0).Subscribe(_ =>
        {
            SoundManager.instance.PlayerShooter3();
            _levelBullet = Mathf.Clamp(PlayerController.instance._countBullet - 1, 0, _settings.Length - 1);
            foreach (var item in _settings[_levelBullet].LevelsBulletPlayer3)
            {
                poolBullet3.Spawn().Init(item, _trnGun.position);
            }
        }).AddTo(this);
    }

    public override void Init(bool isEnable)
    {
        base.Init(isEnable);
    }
}
