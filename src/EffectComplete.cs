using DG.Tweening;
using UnityEngine;

/// <summary>
/// The level-complete stars: shows the first countStars of them, each growing in after the one
/// before, in unscaled time since the game is paused under the panel.
/// </summary>
public class EffectComplete : MonoBehaviour
{
    public int countStars;
    public GameObject[] stars;

    public void Init()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            Transform star = stars[i].transform;
            star.DOKill();
            stars[i].SetActive(i < countStars);
            star.localScale = Vector3.zero;
            star.DOScale(1, 0.4f).SetDelay(0.4f * i).SetUpdate(true);
        }
    }
}
