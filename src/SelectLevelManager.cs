/*
 * Runs the character-select part of the level-select screen. Awake publishes the instance and
 * wires the sound, music and unlock buttons. Each enable refreshes those toggles, re-shows the
 * saved character and switches between the map and endless views. Next, prev, unlock and enable
 * all end in GetCharacter. It sets the fight or unlock button, dots, damage bars, the player's
 * character type and the saved selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelectLevelManager : SceneGame
{
    public Button btnSound,btnMusic;
    public static SelectLevelManager Instance;
    public RectTransform _content;
    public Sprite[] _spritesButtonLevel;
    public Sprite[] _spritesStar;
    public Sprite[] _spritesDot;
    public Image[] damagerLevels;
    public Button btnFight;
    public Button btnUnlock;
    [SerializeField]
    List<GameObject> character;
    [SerializeField]
    List<Image> dots;
    public Text txtCoin, txtHighScore;
    public static bool isSelect;
    public Text txtUnlockLevel;
    public Text txtCoinUnlock;
    public GameObject goMap, goEndless;
    public TypeCharacter typeCharacter;
    /// <summary>
    /// Index 0 is the unlocked sprite and index 1 the locked one; GetStar uses the same order for
    /// lit and unlit.
    /// </summary>
    public Sprite GetSprite(bool isOpen)
    {
        return _spritesButtonLevel[isOpen ? 0 : 1];
    }
    public Sprite GetStar(bool isLit)
    {
        return _spritesStar[isLit ? 0 : 1];
    }

    private void Awake()
    {

        Instance = this;
        btnSound.onClick.AddListener(() => { SoundManager.instance.PlayAudioButton(); GameManager.Instance._settings.SetSound1(btnSound, true); });
        btnMusic.onClick.AddListener(() => { SoundManager.instance.PlayAudioButton(); GameManager.Instance._settings.SetMusic1(btnMusic, true); });
        btnUnlock.onClick.AddListener(OnClickUnlock);
    }
    private void OnEnable()
    {
        GameManager.Instance._settings.SetSound1(btnSound,false);
        GameManager.Instance._settings.SetMusic1(btnMusic, false);
        // Both are hidden here so GetCharacter below turns on only the one matching the
        // character's state.
        btnUnlock.gameObject.SetActive(false);
        btnFight.gameObject.SetActive(false);
        GetCharacter(GameManager.rootData.Info.select);
        if(GameManager.Instance._modeGame== ModeGame.ENDLESS)
        {
            goMap.SetActive(false);
            goEndless.SetActive(true);
        }
        else
        {
            goMap.SetActive(true);
            goEndless.SetActive(false);
        }
    }

    public override void Init()
    {
        txtCoin.text = GameManager.rootData.Info.coin + string.Empty;
    }

    public void OnClickNext()
    {
        SoundManager.instance.PlayAudioButton();
        // Wraps forward: with three characters, id 2 becomes 3, which is out of range, so it
        // resets to 0; OnClickPrev wraps 0 to 2 the same way.
        int id = (int)typeCharacter + 1;
        if(id>= character.Count)
        {
            id = 0;
        }
        GetCharacter(id);
    }
    public void OnClickPrev()
    {
        SoundManager.instance.PlayAudioButton();
        int id = (int)typeCharacter - 1;
        if (id < 0)
        {
            id = character.Count - 1;
        }
        GetCharacter(id);
    }

    public void OnClickUnlock()
    {
        int id = (int)typeCharacter;
        // Coin text and buttons are re-read after UnLock so the screen shows whatever balance and
        // state it leaves.
        GameManager.rootData.UnLock(id);
        txtCoin.text = GameManager.rootData.Info.coin + string.Empty;
        GetCharacter(id);
    }

    public void GetCharacter(int id)
    {
        Player player = GameManager.rootData.Players[id];
        if (player.state == 1)
        {
            btnFight.gameObject.SetActive(true);
            btnUnlock.gameObject.SetActive(false);
            txtCoinUnlock.transform.parent.gameObject.SetActive(false);
            txtUnlockLevel.text = string.Empty;
        }
        else
        {
            btnFight.gameObject.SetActive(false);
            btnUnlock.gameObject.SetActive(true);
            txtCoinUnlock.transform.parent.gameObject.SetActive(true);
            txtCoinUnlock.text = player.coin + string.Empty;
            txtUnlockLevel.text = "Unlock at level " + player.level_unlock;
            // Needs a strictly higher max level and enough coins: with level_unlock 5, max_level 5
            // keeps the button disabled, while 6 enables it if the price is at most the coin
            // balance.
            btnUnlock.interactable = GameManager.rootData.Challenge.max_level > player.level_unlock && player.coin <= GameManager.rootData.Info.coin;
        }
        typeCharacter = (TypeCharacter)id;
        for (int i = 0; i < character.Count; i++)
        {
            character[i].SetActive(i == id);
            // dots is indexed up to character.Count, so it needs at least as many entries as
            // character.
            dots[i].sprite = _spritesDot[i == id ? 0 : 1];
        }
        for (int i = 0; i < damagerLevels.Length; i++)
        {
            // The first level_damager bars are white and the rest gray; for example, level 2 of 5
            // lights indices 0 and 1.
            damagerLevels[i].color = i < player.level_damager ? Color.white : Color.gray;
        }
        PlayerController.instance._typeCharacter = typeCharacter;
        GameManager.rootData.Info.select = id;
    }
}
