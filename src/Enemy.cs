using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Base of every enemy: counts itself in LoadMap.countEnemies from Init until it dies or leaves,
/// plays its Spine animations, forwards their events to _event and pays out score, coin and item
/// when killed.
/// </summary>
public class Enemy : MonoBehaviour
{
    [Serializable]
    public class Settings
    {
        public float Health;
        public DataInfoEnemy DataInfo;
    }

    public Settings _settings = new Settings();
    public TypeEnemy _type;
    public SkeletonAnimation skeletonAnimation;
    public Transform trnCenter;
    public Color colorDie = Color.white;
    public int score = 100;
    // Health of the small foes that other enemies release through Init(Vector3).
    public float healthFoe = 2;

    [HideInInspector]
    public int _idItem = -1;
    [HideInInspector]
    public bool isAttack;
    [HideInInspector]
    public bool isMoveDown;
    [HideInInspector]
    public bool _movePath;

    public Action<string> _event;

    bool isAlive;
    bool isMiniBoss;
    bool isPause;
    bool listening;
    Spine.TrackEntry stageEntry;
    Action stageComplete;

    Action<int> hide;

    public virtual void Start()
    {
        hide = _ =>
        {
            SetDie();
        };
        GameManager.hideObject += hide;
    }

    void OnDestroy()
    {
        GameManager.hideObject -= hide;
    }

    /// <summary>
    /// Start point waves: the enemy stays where the manager put it; only a path wave picks an
    /// attacker.
    /// </summary>
    public void Init()
    {
        isAttack = false;
        Init(false);
    }

    /// <summary>
    /// A foe released by another enemy at pos, with the foe health.
    /// </summary>
    public void Init(Vector3 pos)
    {
        transform.DOKill();
        transform.position = pos;
        _settings.Health = healthFoe;
        _idItem = -1;
        isAttack = false;
        Init(false);
    }

    public virtual void Init(bool movePath)
    {
        Begin();
        _movePath = movePath;
        Default(false);
    }

    /// <summary>
    /// One of a row of five entering above the screen and moving straight down; it leaves once
    /// below the screen.
    /// </summary>
    public void InitMoveDowm(int i, float speed)
    {
        transform.DOKill();
        transform.position = new Vector3(-2.8f + 1.4f * i, 7f);
        Begin();
        _movePath = true;
        isMoveDown = true;
        Default(true);
        transform.DOMove(new Vector3(transform.position.x, -8f), 15f / speed).SetEase(Ease.Linear).OnComplete(SetDie);
    }

    void Begin()
    {
        isMoveDown = false;
        isMiniBoss = false;
        isPause = false;
        skeletonAnimation.enabled = true;
        if (!isAlive)
        {
            isAlive = true;
            LoadMap.countEnemies++;
        }
        gameObject.SetActive(true);
    }

    public virtual void Default(bool _isMoveDown)
    {
        isMoveDown = _isMoveDown;
    }

    /// <summary>
    /// Plays anim on track 0; onComplete runs once, when this animation first completes.
    /// </summary>
    public void ChangeStage(string anim, bool loop, Action onComplete = null)
    {
        if (!listening)
        {
            listening = true;
            skeletonAnimation.AnimationState.Event += (entry, e) =>
            {
                if (_event != null && !isPause)
                    _event(e.Data.Name);
            };
            skeletonAnimation.AnimationState.Complete += entry =>
            {
                if (entry != stageEntry || stageComplete == null)
                    return;
                Action action = stageComplete;
                stageComplete = null;
                action();
            };
        }
        stageComplete = onComplete;
        stageEntry = skeletonAnimation.AnimationState.SetAnimation(0, anim, loop);
    }

    /// <summary>
    /// Mini-bosses are worth five times the score.
    /// </summary>
    public void SetMiniBoss()
    {
        isMiniBoss = true;
    }

    /// <summary>
    /// Freezes the enemy (moves, animation and the attacks its animation drives) or lets it go on.
    /// </summary>
    public void SetPause(bool pause)
    {
        isPause = pause;
        skeletonAnimation.enabled = !pause;
        if (pause)
            transform.DOPause();
        else
            transform.DOPlay();
    }

    public void OnHit(float damage)
    {
        if (!isAlive)
            return;
        SoundManager.instance.PlaySoundOnHit();
        _settings.Health -= damage;
        if (_settings.Health > 0)
            return;
        Vector3 pos = trnCenter.position;
        int points = isMiniBoss ? score * 5 : score;
        GamePlayManager.Instance.AddScore(points);
        GamePlayManager.Instance.poolScoreManager.Spawn().Init(points, pos);
        GamePlayManager.Instance.poolCoinManager.Spawn().Init(pos);
        if (_idItem != -1)
            GamePlayManager.Instance.InitItem(_idItem, pos);
        EnemyManager.instance.poolEnemyDie.Spawn().Init(pos, colorDie);
        SoundManager.instance.PlaySoundEnemyDie(_type);
        SetDie();
    }

    /// <summary>
    /// Takes the enemy off the field, killed or gone; it leaves the count only once.
    /// </summary>
    public void SetDie()
    {
        if (isAlive)
        {
            isAlive = false;
            LoadMap.countEnemies--;
        }
        CancelInvoke();
        transform.DOKill();
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
            PlayerController.instance.OnHit();
    }
}
