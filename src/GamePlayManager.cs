/*
 * Owns the gameplay scene's score and coin display, the run's result flags, panel switching and
 * several object pools. Awake creates the pools, and Init resets the level label, score, coin and
 * both flags at the start of each run. Other code reports through AddScore, AddCoin, clearAllEnemy
 * and playerDie, which CountStars reads to build the three-line star summary. ChangePanel hides
 * every panel, then shows the requested one, freezing time for any state other than NONE.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GamePlayManager : SceneGame
{
    public static GamePlayManager Instance => Singleton<GamePlayManager>.instance;

    public Text txtLevel;

    public Text txtScore;

    public Text txtCoin;

    int score;
    int coin;

    /// <summary>
    /// The setter also rewrites the label, so every change, including += in AddScore, appears at
    /// once.
    /// </summary>
    public int _Score
    {
        get
        {
            return score;
        }
        set
        {
           score = value;
           txtScore.text = "Score: "+ value;
        }
    }

    public int _Coin
    {
        get
        {
            return coin;
        }
        set
        {
            coin = value;
            txtCoin.text = coin.ToString();
        }
    }

    public PanelUI[] panelsGamePlay;

    public LoadMap loadMap;

    public Item prefab;

    public Pool<Item> poolManager;

    public MoveBackground background;

    public Coin prefabCoin;
    public Score prefabScore;

    public Pool<Coin> poolCoinManager;
    public Pool<Score> poolScoreManager;

    public BulletPet2Effect prefabBulletPet2;
    public Pool<BulletPet2Effect> poolBulletPet2;
    public bool clearAllEnemy;
    public bool playerDie;

    public GameObject goPvP;
    /// <summary>
    /// Pools are built in Awake so they exist before any item, coin, score or pet bullet is
    /// spawned.
    /// </summary>
    private void Awake()
    {
         poolManager = new Pool<Item>(prefab);
         poolCoinManager = new Pool<Coin>(prefabCoin);
         poolScoreManager = new Pool<Score>(prefabScore);
         poolBulletPet2 = new Pool<BulletPet2Effect>(prefabBulletPet2);
    }


    public int CountStars(Text txtStars, UnityAction<bool[]> callback)
    {
        string firstTitle = "Still Alive";
        string secondTitle = "Defeat all Enemies";
        string thridTitle = "Mission complete";

        // A failed objective is wrapped in red rich-text color tags.
        string strFirstTitle = playerDie ? "<color=red>" + firstTitle + "</color>" : firstTitle;
        string strSecondTitle = !clearAllEnemy ? "<color=red>" + secondTitle + "</color>" : secondTitle;
        txtStars.text = strFirstTitle + "\n" + strSecondTitle + "\n" + thridTitle;
        // The callback receives one flag per objective, in the same order as the text lines.
        callback.Invoke(new bool[] { !playerDie, clearAllEnemy, true });
        // The third objective always counts, so the result is 1 to 3: alive and all cleared gives
        // 3, died but all cleared gives 2, died and not cleared gives 1.
        return 1 + (clearAllEnemy ? 1 : 0) + (playerDie ? 0 : 1);
    }

    public void SetDefault()
    {
        ChangePanel(StateGamePlay.NONE);
    }

    public override void Init()
    {
        // The level label is visible only in Classic mode.
        txtLevel.enabled=  GameManager.Instance._modeGame == ModeGame.Classic;
        SoundManager.instance.PlayAudioPlayer();
        txtLevel.text = "Level: " + GameManager.rootData.Challenge.current_level;
        // Starts true each run and is set to false when an enemy finishes its path.
        clearAllEnemy = true;
        playerDie = false;
        _Score = 0;
        _Coin = 0;
        goPvP.SetActive(GameManager.Instance._modeGame == ModeGame.PvP);
    }

    public void AddScore(int amount)
    {
        _Score += amount;
    }

    public void AddCoin(int amount)
    {
        _Coin += amount;
    }

    private void OnDisable()
    {
        // Disabling this manager stops the map's wave and spawn coroutines through LoadMap.
        if (loadMap)
        {
            loadMap.StopLoadMap();
        }
    }

    public void ChangePanel(StateGamePlay state)
    {
        PanelUI panel = null;
        // The loop hides every panel even after a match is found; if two panels share a state, the
        // last one wins.
        for (int i = 0; i < panelsGamePlay.Length; i++)
        {
            if(panelsGamePlay[i]._state == state)
            {
                panel = panelsGamePlay[i];
            }    
            panelsGamePlay[i].Hide();
        }

        // For a state that no panel has, all panels stay hidden and the time scale is not changed.
        if (panel == null)
            return;

        // NONE is the running state, so its panel appears immediately without pausing.
        if (state == StateGamePlay.NONE)
        {
            panel.Show();
        }
        else
        {        
            if (state.CheckEquals(StateGamePlay.PAUSE, StateGamePlay.COMPLETE))
            {
                print(panel._state);
                API.Instance.ShowFull(() => { });
            }

            // The panel appears 0.3 seconds later and then sets Time.timeScale to 0; ChangePanel
            // never sets it back to 1.
            Observable.Timer(TimeSpan.FromSeconds(.3f)).Subscribe(_ => {
                panel.Show();
                Time.timeScale = 0;
            });
        }
    }

    public void OnClickPause()
    {
        SoundManager.instance.PlayAudioButton();
        ChangePanel(StateGamePlay.PAUSE);
    }

    public void InitItem(int id, Vector3 pos)
    {
        Item item = poolManager.Spawn();
        item.Init(id, pos);
    }
}
