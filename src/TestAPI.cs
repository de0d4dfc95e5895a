/*
 * Test panel whose public methods, meant for UI buttons, call the ad and store methods on
 * API.Instance and write each call into TxtStatus; the ad callbacks overwrite that text when an ad
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AdsInfor
{
    
}

public class TestAPI : MonoBehaviour
{
    public Text TxtStatus;
    
    public void ShowBanner()
    {
        TxtStatus.text = "Call show banner!";
        API.Instance.ShowBanner();
    }
    
    public void HideBanner()
    {
        TxtStatus.text = "Call hide banner!";
        API.Instance.HideBanner();
    }

    public void ShowFull()
    {
        TxtStatus.text = "Call show full!";
        API.Instance.ShowFull(() =>
        {
            TxtStatus.text = "Show full closed!";
        });
    }

    public void ShowReward()
    {
        TxtStatus.text = "Call show reward!";
        // The isComplete flag is ignored, so the same text appears whether or not the reward was
        // earned.
        API.Instance.ShowReward((isComplete) =>
        {
            TxtStatus.text = "Show reward finish & closed!";
        });
    }

    public void GotoGame()
    {
        TxtStatus.text = "Call go to game!";
        API.Instance.GotoGame();
    }
    
    public void GotoStore()
    {
        TxtStatus.text = "Call go to store!";
        API.Instance.GotoStore();
    }

    static Action md = null;

    public void ShowFullMore()
    {
        // Hands off to MoregameManager with an empty callback, so TxtStatus is not updated.
        MoregameManager.Instance.ShowMoregameFull(() =>
        {
            
        });
    }

}
