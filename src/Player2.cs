/*
 * Lightning character that deals damage by box cast instead of bullets. While the attack flag is
 * on, each frame searches a column 3 wide and 11 tall at its x for the _mask layers. It damages
 * the Enemy or Boss found there and moves trnTarget onto it, or to height 8 when nothing is hit.
 * Attack toggles the bolts' ManualMode, the effect objects, the gun and the audio source. The
 * audioSetting and soundSetting events drive the audio source's enabled and mute state. hideObject
 * clears the bolt lines and hides the gun. OnDestroy removes all three handlers.
 */
using UniRx;
using UnityEngine;

public class Player2 : Character
{
    public LayerMask _mask;
    public Transform trnTarget;
    RaycastHit2D rayhit2d;
    public float[] DamageLevels;
    public LightningBoltScript[] _lighnings;
    public GameObject[] _effectsLighning;
    public AudioSource audioSource;
    public GameObject gun;
    System.Action<bool> audio, sound;
    System.Action<int> hide;

    public float _damage
    {
        get
        {
            // Damage per hit follows the bullet level. For example, _countBullet 3 reads
            // DamageLevels[2], clamped to the last entry.
            return DamageLevels[Mathf.Clamp(PlayerController.instance._countBullet - 1, 0, DamageLevels.Length - 1)];
        }
    }
    void Awake()
    {
        poolEffBullet = new Pool<ParticleSystem>(effBullet);

        audio = a =>
        {
            audioSource.enabled = a;
        };
        sound = a =>
        {
            audioSource.mute = !a;
        };
        GameManager.audioSetting += audio;
        GameManager.soundSetting += sound;
        audioSource.mute = !GameManager.rootData.Info.Sound;

        hide = _ =>
        {
            for (int i = 0; i < _lighnings.Length; i++)
            {
                _lighnings[i].GetComponent<LineRenderer>().positionCount = 0;
            }
            gun.SetActive(false);
        };
        GameManager.hideObject += hide;
    }

    void OnDestroy()
    {
        GameManager.audioSetting -= audio;
        GameManager.soundSetting -= sound;
        GameManager.hideObject -= hide;
    }
    private void Update()
    {
        // The audio source is forced to match the attack flag every frame.
        if (PlayerController._isAttack)
        {
            if (!audioSource.enabled)
            {
                audioSource.enabled = true;
            }
            // GetTarget calls OnHit, so while attacking, damage lands once per rendered frame
            // rather than on a fixed interval.
            trnTarget.position = GetTarget();
        }
        else
        {
            if (audioSource.enabled)
            {
                audioSource.enabled = false;
            }
        }
    }
    
    void OnApplicationPause(bool pause){
        // Reapplies mute from SoundManager.stateSound whenever the app pauses or resumes.
        audioSource.mute = !SoundManager.stateSound;
    }

    public override void Init(bool isEnable)
    {
        base.Init(isEnable);
        if (!isEnable)
        {
            for (int i = 0; i < _lighnings.Length; i++)
            {
                _lighnings[i].ManualMode = true;
            }
            for (int i = 0; i < _effectsLighning.Length; i++)
            {
                _effectsLighning[i].SetActive(false);
            }
        }
        audioSource.enabled = false;
        Attack(false);
    }
    public override void Attack(bool isAttack)
    {
        base.Attack(isAttack);
        for (int i = 0; i < _lighnings.Length; i++)
        {
            _lighnings[i].ManualMode = !isAttack;
        }
        for (int i = 0; i < _effectsLighning.Length; i++)
        {
            _effectsLighning[i].SetActive(isAttack);
        }
        if (isAttack)
        {
            // The gun is switched on here, and only the hideObject callback switches it off.
            gun.SetActive(true);
            audioSource.enabled = true;
        }
        else
        {
            audioSource.enabled = false;
        }
    }
    Vector3 GetTarget()
    {
        // A zero direction and zero distance make the cast a plain overlap test of a box centred
        // at this x and y 0.
        rayhit2d = Physics2D.BoxCast(new Vector2(transform.position.x, 0), new Vector2(3, 11), 0, Vector2.zero, 0, _mask);
        if (rayhit2d)
        {
            var enemy = rayhit2d.transform.GetComponent<Enemy>();
            var boss = rayhit2d.transform.GetComponent<Boss>();
            // When the hit object carries both components, only Enemy is damaged.
            if (enemy)
            {
                enemy.OnHit(_damage);
                return enemy.trnCenter.position;
            }
            if (boss)
            {
                boss.OnHit(_damage);
                return boss.trnCenter.position;
            }
        }
        return new Vector3(transform.position.x, 8);
    }
}
