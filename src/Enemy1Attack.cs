/*
 * Places a short-lived hit area at a given point. The collider is on for the first 0.4 seconds,
 * and the object hides itself after 2 seconds. It also hides whenever GameManager raises
 * hideObject.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class Enemy1Attack : MonoBehaviour
{
    public CircleCollider2D circleCollider2D;
    public float minSize = 1f;
    public float maxSize = 1.5f;

    System.Action<int> hide;

    void Start()
    {
        // The handler is kept in a field so that OnDestroy removes the same delegate instance
        // Start added.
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

    public void Init(Vector2 pos)
    {
        transform.position = pos;
        // The collider is enabled before the object is shown, so the hit area is live from its
        // first active frame.
        circleCollider2D.enabled = true;
        gameObject.SetActive(true);
        circleCollider2D.DOKill();
             
        Observable.Timer(System.TimeSpan.FromSeconds(.4f)).Subscribe(_ =>
         {
             circleCollider2D.enabled = false;
         });
        Observable.Timer(System.TimeSpan.FromSeconds(2f)).Subscribe(_ =>
         { 
            gameObject.SetActive(false);
         }); 
    }

}
