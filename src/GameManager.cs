using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persistent manager: holds the saved data and the mode, shows one screen at a time and starts
/// or stops a game when the play screen is shown or left.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Serializable]
    public class Settings
    {
        // Index 0 is the "on" look and index 1 the "off" look.
        public Sprite[] spritesSound;
        public Sprite[] spritesMusic;

        /// <summary>
        /// change true toggles and saves the setting; false only shows it. Both pass it on to
        /// SoundManager and the listeners.
        /// </summary>
        public void SetSound1(Button btn, bool change = true)
        {
            InfoData info = rootData.Info;
            if (change)
            {
                info.Sound = !info.Sound;
                rootData.Save();
            }
            btn.GetComponent<Image>().sprite = spritesSound[info.Sound ? 0 : 1];
            SoundManager.instance.SetAudio(SoundManager.SOUND, info.Sound);
            if (soundSetting != null)
                soundSetting(info.Sound);
        }

        public void SetMusic1(Button btn, bool change = true)
        {
            InfoData info = rootData.Info;
            if (change)
            {
                info.Music = !info.Music;
                rootData.Save();
            }
            btn.GetComponent<Image>().sprite = spritesMusic[info.Music ? 0 : 1];
            SoundManager.instance.SetAudio(SoundManager.MUSIC, info.Music);
            if (audioSetting != null)
                audioSetting(info.Music);
        }
    }

    public static GameManager Instance;
    public static RootData rootData;
    public static event Action<int> hideObject;
    public static event Action<bool> audioSetting;
    public static event Action<bool> soundSetting;

    public ModeGame _modeGame;
    public Settings _settings;
    public SceneGame[] scenes;
    [HideInInspector]
    public DataMap[] dataMaps;

    StateScene _stateScene;

    void Awake()
    {
        Instance = this;
        rootData = RootData.Load();
        // Modes other than Classic play every shipped map in turn: Maps/Map1, Map2 ... up to the
        // first one missing.
        List<DataMap> maps = new List<DataMap>();
        DataMap map = Resources.Load<DataMap>("Maps/Map1");
        while (map)
        {
            maps.Add(map);
            map = Resources.Load<DataMap>("Maps/Map" + (maps.Count + 1));
        }
        dataMaps = maps.ToArray();
    }

    void Start()
    {
        SoundManager.instance.SetAudio(SoundManager.SOUND, rootData.Info.Sound);
        SoundManager.instance.SetAudio(SoundManager.MUSIC, rootData.Info.Music);
        ChangeScene(StateScene.HOME);
    }

    void OnDestroy()
    {
        // The events are static: drop the listeners of this world's objects with it.
        hideObject = null;
        audioSetting = null;
        soundSetting = null;
    }

    public static void AddCoin(int coin)
    {
        rootData.Info.coin += coin;
        rootData.Save();
    }

    public static void CheckHiScore(int score)
    {
        if (score > rootData.Info.hiScore)
        {
            rootData.Info.hiScore = score;
            rootData.Save();
        }
    }

    /// <summary>
    /// Shows the screen of that state and hides the others. Leaving the play screen hides the
    /// pooled objects and lets time run again; showing it starts a game.
    /// </summary>
    public void ChangeScene(StateScene state)
    {
        if (_stateScene == StateScene.GAMEPLAY && state != StateScene.GAMEPLAY)
        {
            if (hideObject != null)
                hideObject((int)state);
            Time.timeScale = 1;
        }
        _stateScene = state;
        rootData.Save();
        SceneGame shown = null;
        for (int i = 0; i < scenes.Length; i++)
        {
            scenes[i].gameObject.SetActive(scenes[i]._state == state);
            if (scenes[i]._state == state)
                shown = scenes[i];
        }
        if (shown)
            shown.Init();
        SoundManager.instance.PlayAudioBG(state);
        if (state == StateScene.GAMEPLAY)
            StartGame();
    }

    void StartGame()
    {
        GamePlayManager gamePlay = GamePlayManager.Instance;
        gamePlay.SetDefault();
        int level = 1;
        if (_modeGame == ModeGame.Classic)
        {
            level = rootData.Challenge.current_level;
            gamePlay.background.Init(level);
        }
        else
        {
            gamePlay.background.Init();
        }
        gamePlay.loadMap.Init(level);
        PlayerController.instance.Init();
    }

    public void OnClickFight()
    {
        SoundManager.instance.PlayAudioButton();
        ChangeScene(StateScene.GAMEPLAY);
    }

    public void OnClickHome()
    {
        SoundManager.instance.PlayAudioButton();
        ChangeScene(StateScene.HOME);
    }

    public void OnClickLevel()
    {
        SoundManager.instance.PlayAudioButton();
        ChangeScene(StateScene.SELECTLEVEL);
    }
}
