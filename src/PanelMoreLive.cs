/*
 * Revive offer shown when the player dies, which sets playerDie. Outside Classic mode it closes at
 * once and shows the defeat panel after a full-screen ad. In Classic mode a tween counts Time from
 * 6 to 0 in real time, and when it finishes the defeat panel follows the ad. Reviving with a
 * rewarded video or with NumCoin coins kills the countdown, closes both panels and reinitialises
 * the player. Skipping kills the countdown and shows the defeat panel without an ad.
 */
using DG.Tweening;
using SelectLevel;
using UnityEngine;
using UnityEngine.UI;

public class PanelMoreLive : PanelUI
{
    public Text txtTime;
    public Button btnShowVideo;
    public Button buttonCoin;
    private float time;
    public PanelDeafeated panelDeafeated;
    private Tweener tweener;
    public int NumCoin = 150;
    public float Time
    {
        get { return time; }
        set
        {
            // The label shows the value cut down to whole seconds, so 5.7 appears as "5".
            txtTime.text = ((int)value).ToString();
            time = value;
        }
    }
    void Start()
    {
        panelDeafeated.callback = Hide;
    }

    void Revive()
    {
        tweener.Kill();
        // callback is this panel's Hide, assigned in Start, so a revive closes both panels.
        panelDeafeated.callback.Invoke();
        panelDeafeated.Hide();
        PlayerController.instance.Init();
    }

    private void OnEnable()
    {
        Time = 6;
        GamePlayManager.Instance.playerDie = true;
        if (GameManager.Instance._modeGame != ModeGame.Classic)
        {
            Hide();
            ShowPanelDefeat();
            return;
        }
        btnShowVideo.interactable = API.Instance.IsRewardLoaded();
        tweener = DOTween.To((value) =>
        {
            Time = value;
        }, 6, 0, 6).SetUpdate(true).OnComplete(() =>
         {
             Hide();
             ShowPanelDefeat();
         });

        // The coin button is enabled only when the coin balance covers NumCoin, and OnClickUseCoin
        // checks the balance again.
        buttonCoin.interactable = GameManager.rootData.Info.coin >= NumCoin;
    }

    void ShowPanelDefeat()
    {
        API.Instance.ShowFull(() =>
        {
            panelDeafeated.Show();
        });
    }

    public void OnClickWatchVideo()
    {
        // The countdown waits while the video plays and goes on if it was not watched.
        tweener.Pause();
        API.Instance.ShowReward(check =>
        {
            if (check)
                Revive();
            else
                tweener.Play();
        });
    }

    public void OnClickSkip()
    {
        tweener.Kill();
        Hide();
        panelDeafeated.Show();
    }

    public void OnClickUseCoin()
    {
        if (GameManager.rootData.Info.coin >= NumCoin)
        {
            Debug.Log("Revive coins");
            Revive();
            GameManager.rootData.Info.coin -= NumCoin;
        }
    }
}
