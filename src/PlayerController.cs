using System;
using System.Collections;
using UniRx;
using UnityEngine;

/// <summary>
/// The player's ship: follows the touch inside the playfield, fires with the chosen Character,
/// holds the bonuses and pets, and dies when hit without a shield.
/// </summary>
public class PlayerController : BaseSingleton<PlayerController>
{
    [Serializable]
    public class BulletSpecial
    {
        public int Count;
    }

    public static PlayerController Instance => instance;
    public static bool _isAttack;

    public TypeCharacter _typeCharacter;
    public int _countBullet = 1;
    public BulletSpecial _bulletSpecial = new BulletSpecial();

    // Player1..3 in TypeCharacter order.
    public Character[] characters;
    public Pet[] pets;
    public AttackBulletBonus attackBulletBonus;
    public GameObject shield;
    public GameObject effectItem;
    public float timeShieldStart = 3f;
    public float timeShieldBonus = 10f;

    bool isShield;
    bool isDie;
    Coroutine shieldRoutine;

    public Character GetCharacter()
    {
        return characters[(int)_typeCharacter];
    }

    /// <summary>
    /// Start of a game and revive: the chosen ship at the bottom, weapon at its first level and
    /// firing, time running, a short shield.
    /// </summary>
    public void Init()
    {
        isDie = false;
        _countBullet = 1;
        Time.timeScale = 1;
        transform.position = new Vector3(0, -4);
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].Init(i == (int)_typeCharacter);
        }
        GetCharacter().Attack(true);
        SetShield(timeShieldStart);
    }

    void Update()
    {
        if (isDie || Time.timeScale == 0 || !Input.GetMouseButton(0))
            return;
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(Mathf.Clamp(pos.x, -3f, 3f), Mathf.Clamp(pos.y, -5.5f, 5f));
    }

    public void SetBulletBonus(TypeBonus typeBonus)
    {
        attackBulletBonus.Init(typeBonus);
    }

    public void SetShieldBonus()
    {
        SetShield(timeShieldBonus);
    }

    void SetShield(float time)
    {
        if (shieldRoutine != null)
            StopCoroutine(shieldRoutine);
        shieldRoutine = StartCoroutine(Shield(time));
    }

    IEnumerator Shield(float time)
    {
        isShield = true;
        shield.SetActive(true);
        yield return new WaitForSeconds(time);
        isShield = false;
        shield.SetActive(false);
    }

    /// <summary>
    /// The upgrade glow, for one second.
    /// </summary>
    public void SetEffectItem()
    {
        effectItem.SetActive(true);
        Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
        {
            effectItem.SetActive(false);
        });
    }

    public void ShowPet(int id)
    {
        pets[id].Init();
    }

    /// <summary>
    /// A hit without shield: the ship blows up, stops firing and the revive panel opens.
    /// </summary>
    public void OnHit()
    {
        if (isDie || isShield)
            return;
        isDie = true;
        SoundManager.instance.PlayerDie();
        EnemyManager.instance.poolEnemyDie.Spawn().Init(transform.position, GetCharacter().colorWing);
        GetCharacter().Attack(false);
        GetCharacter().Init(false);
        attackBulletBonus.attack = false;
        GamePlayManager.Instance.ChangePanel(StateGamePlay.MORELIVE);
    }

    // Hit zones that have no script of their own (Enemy1Attack, the boss laser).
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "EnemyAttack")
            OnHit();
    }
}
