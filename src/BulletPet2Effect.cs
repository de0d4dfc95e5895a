using System;
using DG.Tweening;
using UniRx;
using UnityEngine;

/// <summary>
/// Freeze effect: pauses an enemy for 4 seconds, then hides itself.
/// </summary>
public class BulletPet2Effect : MonoBehaviour
{
    public SpriteRenderer spriteRender;
    public Enemy enemy;

    Action<int> hide;

    void Awake()
    {
        hide = _ =>
        {
            gameObject.SetActive(false);
        };
        GameManager.hideObject += hide;
    }

    void OnDestroy()
    {
        GameManager.hideObject -= hide;
    }

    public void Init(Transform trn)
    {
        // Cleared first so a reused effect does not hold on to the enemy from its previous use.
        enemy = null;
        if (!trn)
        {
            gameObject.SetActive(false);
            return;
        }
        enemy = trn.GetComponent<Enemy>();
        if (enemy)
        {
            enemy.SetPause(true);
            Observable.Timer(TimeSpan.FromSeconds(4)).TakeUntilDisable(this).Subscribe(_ =>
            {
                enemy.SetPause(false);
                gameObject.SetActive(false);
            });
            transform.position = enemy.trnCenter.position;
            gameObject.SetActive(true);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Hides early if the frozen enemy is gone before the timer ends, which drops the timer; the
        // enemy starts unpaused when it is used again.
        if (enemy && !enemy.gameObject.activeInHierarchy)
            gameObject.SetActive(false);
    }
}
