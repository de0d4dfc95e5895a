using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// What the ship's weapon needs to fire one bullet: offset from the gun, angle from straight up
/// (degrees, counter-clockwise), damage and look.
/// </summary>
[Serializable]
public struct InfoSpawBulletPlayer
{
    public Vector3 Pos;
    public float Angle;
    public float Damage;
    public Sprite Sprite;
}

/// <summary>
/// A projectile: flies along its direction each frame, is spent when it leaves the playfield or
/// hits the other side. isPlayer tells the side: the player's bullets fly up and hurt enemies and
/// bosses, the others fly down and hurt the player. Subclasses give the direction rule.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float _speed = 8f;
    public float _damage = 1f;
    public bool _isEnable;
    public SpriteRenderer SpriteRender;
    public bool isPlayer;

    protected Vector3 direction;

    Action<int> hide;

    void Awake()
    {
        hide = _ =>
        {
            Hide();
        };
        GameManager.hideObject += hide;
    }

    void OnDestroy()
    {
        GameManager.hideObject -= hide;
    }

    /// <summary>
    /// index is the bullet's place in its volley.
    /// </summary>
    public void Init(Vector3 pos, int index)
    {
        Fire(pos);
        direction = Direction(index);
    }

    public void Init(int index, Vector3 pos)
    {
        Init(pos, index);
    }

    public void InitBulletPlayer(InfoSpawBulletPlayer info, Vector3 pos, int level)
    {
        Fire(pos + info.Pos);
        direction = Turn(Vector3.up, info.Angle);
        _damage = info.Damage;
        SpriteRender.sprite = info.Sprite;
    }

    protected void Fire(Vector3 pos)
    {
        transform.position = pos;
        _isEnable = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Default rule: a fan of 15 degrees a place around straight ahead.
    /// </summary>
    protected virtual Vector3 Direction(int index)
    {
        return Turn(Forward, index * 15f);
    }

    protected Vector3 Forward
    {
        get { return isPlayer ? Vector3.up : Vector3.down; }
    }

    /// <summary>
    /// Towards the player, turned by angle degrees.
    /// </summary>
    protected Vector3 Aim(float angle)
    {
        return Turn((PlayerController.instance.transform.position - transform.position).normalized, angle);
    }

    protected static Vector3 Turn(Vector3 v, float angle)
    {
        float a = angle * Mathf.Deg2Rad;
        return new Vector3(v.x * Mathf.Cos(a) - v.y * Mathf.Sin(a), v.x * Mathf.Sin(a) + v.y * Mathf.Cos(a));
    }

    void Update()
    {
        if (!_isEnable)
            return;
        // A bullet that no Init aimed (pet bullets) flies straight ahead.
        transform.position += (direction == Vector3.zero ? Forward : direction) * _speed * Time.deltaTime;
        if (transform.CheckOut())
            Hide();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_isEnable)
            return;
        if (isPlayer)
        {
            Enemy enemy = collision.GetComponent<Enemy>();
            Boss boss = collision.GetComponent<Boss>();
            if (enemy)
                enemy.OnHit(_damage);
            else if (boss)
                boss.OnHit(_damage);
            else
                return;
        }
        else if (collision.tag == "Player")
            PlayerController.instance.OnHit();
        else
            return;
        OnHit(collision.transform);
    }

    /// <summary>
    /// Spends the bullet; a player's bullet that hit something leaves the ship's hit effect.
    /// </summary>
    public virtual void OnHit(Transform trn = null)
    {
        if (isPlayer && trn)
            PlayerController.instance.GetCharacter().SpawmEffect(transform.position);
        Hide();
    }

    void Hide()
    {
        _isEnable = false;
        transform.DOKill();
        gameObject.SetActive(false);
    }
}
