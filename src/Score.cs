using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup of the points a kill gave: rises a little from where the enemy died, then hides.
/// </summary>
public class Score : MonoBehaviour
{
    public Text txtScore;

    System.Action<int> hide;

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

    public void Init(int score, Vector3 pos)
    {
        transform.DOKill();
        transform.position = pos;
        txtScore.text = "+" + score;
        gameObject.SetActive(true);
        transform.DOMove(pos + Vector3.up * 0.5f, 0.8f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
