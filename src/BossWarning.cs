/*
 * Shows a boss warning banner: looping scroll and pulse tweens start once in Awake, Show makes it
 * visible and then fades it out, and any GameManager.hideObject event deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using System;

public class BossWarning : MonoBehaviour
{
    public RawImage imgWarning1;
    public RawImage imgWarning2;
    public Image imgWarning;
    [SerializeField] private CanvasGroup canvasGroup;

    Action<int> hide;

    private void Awake()
    {
        hide = index =>
        {
            Hide();
        };
        GameManager.hideObject += hide;
        // Scrolls the texture by moving uvRect x to 1 every 2 seconds, restarting forever; the
        // second image targets -1 so it scrolls the opposite way.
        DOTween.To(() => imgWarning1.uvRect, x => imgWarning1.uvRect = x, new Rect(1,0,1,1), 2).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        DOTween.To(() => imgWarning2.uvRect, x => imgWarning2.uvRect = x, new Rect(-1,0,1,1), 2).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        imgWarning.DOColor( Color.black, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDestroy()
    {
        // Unsubscribes from the static event so it stops calling Hide on this destroyed object.
        GameManager.hideObject -= hide;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        canvasGroup.alpha = 1;
        // Keeps full alpha for 2.5 seconds, then fades to 0 over 1 second without deactivating.
        Observable.Timer(TimeSpan.FromSeconds( 2.5f)).Subscribe(_ =>
        {
            DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0, 1);
        });
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
