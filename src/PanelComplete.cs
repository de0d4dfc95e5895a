/*
 * Level-complete panel. OnEnable resets every reward box to its closed sprite, hides the open-box
 * effect and runs OnComplete. OnComplete records the level, reads coin and score from
 * GamePlayManager, fills the stars, saves the level data, unlocks the next level and counts the
 * coin and score texts up. The coin field holds the coin total shown on screen.
 * OnClickDoubleReward raises that total after a rewarded ad, and OpenBox raises it with a random
 * box reward. Both also credit the same amount through GameManager.AddCoin.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelectLevel;
using UnityEngine;
using UnityEngine.UI;

public class PanelComplete : PanelUI
{
    public Text txtScore;
    public Text txtCoin;
    public Image[] boxs;
    public Sprite[] spritesBoxs;
    public Text txtValue;
    public EffectComplete effectComplete;
    public GameObject openBox;

    private int score;

    public Image[] stars;
    private int coin;

    private const string TEXT_SCORE = "SCORE: {0}";
    private const string TEXT_COIN = "COIN: {0}";
    public Text txtStars;
    public Sprite[] spriteStars;

    private void OnEnable()
    {
        SoundManager.instance.PlaySoundComplete();

        for (int i = 0; i < boxs.Length; i++)
        {
            boxs[i].raycastTarget = true;
            boxs[i].sprite = spritesBoxs[0];
            boxs[i].SetNativeSize();
            boxs[i].color = Color.white;
            boxs[i].raycastTarget = true;
        }
        openBox.SetActive(false);
        OnComplete();
    }

    public void OnClickDoubleReward()
    {
        API.Instance.ShowReward(check =>
        {
            if (check)
            {
                // The count runs from the shown total to that total plus this round's coins, and
                // only then is the field raised. The display and the bank each gain the round's
                // coins once per successful ad.
                StartCoroutine(CountValue(coin, coin + GamePlayManager.Instance._Coin, txtCoin, TEXT_COIN));
                coin += GamePlayManager.Instance._Coin;
                GameManager.AddCoin(GamePlayManager.Instance._Coin);
            }
        });
    }

    public void OnComplete()
    {
        // The level passed on is one past the challenge's current level.
        GameManager.rootData.CheckMaxLevel(GameManager.rootData.Challenge.current_level + 1);
        coin = GamePlayManager.Instance._Coin;
        score = GamePlayManager.Instance._Score;
        // CountStars fills txtStars and gives back a per-star array; each entry is turned into an
        // int and used as an index into spriteStars, so it has to be 0 or 1 when spriteStars holds
        // two sprites.
        int countStars = GamePlayManager.Instance.CountStars(txtStars, (goals) =>
        {
            for (int i = 0; i < goals.Length; i++)
            {
                stars[i].sprite = spriteStars[System.Convert.ToInt32(goals[i])];
            }
        });
        effectComplete.countStars = countStars;
        effectComplete.Init();
        SelectLevelData.Instance.SetData(score, countStars, coin);
        SelectLevelData.Instance.OpenNextLevel();
        // The two counters run as separate coroutines at the same time.
        StartCoroutine(CountValue(0, coin, txtCoin, TEXT_COIN));
        StartCoroutine(CountValue(0, score, txtScore, TEXT_SCORE));
    }

    /// <summary>
    /// Counts up in steps of max/10 per 0.1 s of real time, so it still
    /// runs while timeScale is 0; 0 to 250 shows 25, 50 ... 250. If max is not above min the loop
    /// never runs and the text stays as it was.
    /// </summary>
    IEnumerator CountValue(int min, int max, Text txt, string format)
    {
        var delta = max / 10f;
        float value = min;
        while (value < max)
        {
            value += delta;
            yield return new WaitForSecondsRealtime(0.1f);
            value = Mathf.Min(value, max);
            txt.text = string.Format(format, (int)value);
        }
    }

    public void OpenBox(Image img)
    {
        SoundManager.instance.PlaySoundCoin2();
        for (int i = 0; i < boxs.Length; i++)
        {
            // Every box, including the chosen one, stops taking clicks. Only one box can be opened
            // until OnEnable resets them.
            boxs[i].raycastTarget = false;
            if (boxs[i] == img)
                continue;
            boxs[i].raycastTarget = false;
            // SetUpdate(true) lets the fade run even while timeScale is 0.
            boxs[i].DOColor(Color.clear, 0.3f).SetUpdate(true);
        }
        // The float overload of Random.Range gives 1 to 4, so the reward is 100 to 400. For
        // example, 2.537 becomes 253.
        int reward = (int)(Random.Range(1f, 4f) * 100);
        txtValue.text = "+ " + reward;
        openBox.transform.position = img.transform.position;
        openBox.gameObject.SetActive(true);
        txtValue.gameObject.SetActive(true);
        img.sprite = spritesBoxs[1];
        img.SetNativeSize();
        txtValue.transform.DOKill();
        List<Vector3> path = new List<Vector3>();
        path.Add(txtValue.transform.position);
        path.Add(txtValue.transform.position + new Vector3(-1, 1));
        path.Add(txtCoin.transform.position);
        txtValue.fontSize = 30;
        coin += reward;
        // The coin text jumps straight to the new total instead of counting up.
        txtCoin.text = string.Format(TEXT_COIN, coin);
        GameManager.AddCoin(reward);
    }
}
