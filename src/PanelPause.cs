/*
 * Pause panel that freezes the game by setting timeScale to 0 on Show and back to 1 on Hide. The
 * sound and music buttons toggle settings through GameManager's _settings, and Show calls the same
 * setters with false for both buttons.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanelPause  : PanelUI{
    public Button btnSound, btnMusic;
    void Awake(){
        btnSound.onClick.AddListener(()=>{
            GameManager.Instance._settings.SetSound1(btnSound);
        });
        btnMusic.onClick.AddListener(()=>{
            GameManager.Instance._settings.SetMusic1(btnMusic);
        });
    }

    public override void Show()
    {
        base.Show();
        Time.timeScale = 0;
        GameManager.Instance._settings.SetSound1(btnSound,false);
        GameManager.Instance._settings.SetMusic1(btnMusic,false);
    }
    public override void Hide()
    {
        base.Hide();
        Time.timeScale = 1;
    }
}
