/*
 * Defeat panel. Outside Classic mode it banks the round's coins, checks the high score and counts
 * the coin text up. In Classic mode it blanks the coin text. PanelMoreLive sets callback to its
 * own Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class PanelDeafeated : PanelUI
{
    public Text txtCoin;
    public PanelMoreLive panelMoreLive;
    public UnityAction callback;
    public Button btnHome, btnLevel;
    private const string TEXT_COIN = "COIN: {0}";
    private void OnEnable()
    {
        if (GameManager.Instance._modeGame != ModeGame.Classic)
        {
            var coin = GamePlayManager.Instance._Coin;
            GameManager.AddCoin(coin);
            GameManager.CheckHiScore(GamePlayManager.Instance._Score);
            StartCoroutine(CountValue(0, coin, txtCoin, TEXT_COIN));
        }
        else
        {
            txtCoin.text = "";
        }

        SoundManager.instance.PlaySoundGameOver();
    }

    /// <summary>
    /// Unlike PanelComplete's version, this writes the text before clamping. The home button
    /// appears only once the count ends, and at once when coin is 0. In Classic mode this is not
    /// called, so the button is not activated here.
    /// </summary>
    IEnumerator CountValue(int min, int max, Text txt, string format)
    {
        var delta = max / 10f;
        float value = min;
        while (value < max)
        {
            value += delta;
            yield return new WaitForSecondsRealtime(0.1f);
            txt.text = string.Format(format, (int)value);
            value = Mathf.Min(value, max);
        }
        btnHome.gameObject.SetActive(true);
    }

    public void OnClickMoreLive()
    {
        panelMoreLive.Show();
    }
}
