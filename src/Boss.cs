/*
 * Runs the boss fight. Init resets health and any old tweens, drops the boss from y 8 to y 3 over
 * 2 seconds, and then starts two loops: Move chains random drift tweens, and Attack fires the
 * laser. OnHit lowers health and, at zero or below, plays the death effect, adds and shows the
 * score, and calls Hide. Hide stops the coroutine, the tweens and the laser, and
 * GameManager.hideObject can also trigger it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Level boss: enters from above, drifts over the top half and fires its laser every timeAttack
/// seconds until its health is gone.
/// </summary>
public class Boss : MonoBehaviour
{
    public float _health;
    public Transform trnCenter;
    public BulletBoss6_2 laser;
    public int score = 5000;
    public float timeAttack = 3f;

    System.Action<int> hide;

    void Awake()
    {
        // The lambda is kept in a field so that OnDestroy removes the very same delegate; its int
        // argument is ignored.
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

    public void Init(DataInfoBoss infoBoss)
    {
        _health = infoBoss.Health;
        transform.DOKill();
        transform.position = new Vector3(0, 8);
        gameObject.SetActive(true);
        transform.DOMove(new Vector3(0, 3), 2f).OnComplete(Move);
        StartCoroutine(Attack());
    }

    void Move()
    {
        transform.DOMove(new Vector3(Random.Range(-2f, 2f), Random.Range(2f, 4f)), Random.Range(2f, 3f)).OnComplete(Move);
    }

    IEnumerator Attack()
    {
        while (true)
        {
            yield return new WaitForSeconds(timeAttack);
            SoundManager.instance.SoundBossFire();
            bool done = false;
            laser.Init(() => done = true);
            // Waits for the laser's callback, so the next timeAttack countdown starts only after a
            // shot ends and shots never overlap.
            yield return new WaitUntil(() => done);
        }
    }

    public void OnHit(float damage)
    {
        if (_health <= 0)
            return;
        SoundManager.instance.PlaySoundOnHit();
        _health -= damage;
        if (_health > 0)
            return;
        GamePlayManager.Instance.loadMap.EffectBossDie(trnCenter.position);
        GamePlayManager.Instance.AddScore(score);
        GamePlayManager.Instance.poolScoreManager.Spawn().Init(score, trnCenter.position);
        Hide();
    }

    void Hide()
    {
        StopAllCoroutines();
        transform.DOKill();
        laser.Hide();
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
            PlayerController.instance.OnHit();
    }
}
