/*
 * Runs a level's waves one after another. Init(int) picks a DataMap, from GameManager.dataMaps
 * outside Classic or from Resources "Maps/Map" plus the level in Classic, and starts the coroutine
 * that runs LoadWave for each wave index in turn. A normal wave hands spawning to EnemyManager,
 * then waits until its delay has passed or the static countEnemies reaches zero. A boss wave waits
 * for the field to empty, shows a warning, then waits for the boss's health to reach zero. After
 * the last wave, Classic shows the complete panel, and other modes move on to the next map until
 * dataMaps runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UniRx;

public class LoadMap : MonoBehaviour
{
    public int countWave;
    [HideInInspector]
    public DataMap _dataMap;

    public List<PosInit> _listPos;

    [Serializable]
    public struct PosInit
    {
        public Transform Target;
        public Vector2Int Pos;
    }

    public WaveData waveData;

    public BossWarning bossWarning;

    public GameObject effBossDie;
    public int _idWave;

    private int _idMap;

    Coroutine loadWave;

    public static int countEnemies = 0;

    public bool completeDelay;

    Coroutine runDelay; 
    public void StopLoadMap()
    {
        EnemyManager.instance.StopAllCoroutines();
        StopAllCoroutines();
    }
    
    /// <summary>
    /// -1 reuses the stored map id, while any other id is remembered so a later Init() replays the
    /// same level.
    /// </summary>
    public void Init(int idLevel = -1)
    {
        if (idLevel != -1)
        {
            _idMap = idLevel;
        }
        else
        {
            idLevel = _idMap;
        }
        // Stops the previous run so that two wave loops never run at once.
        StopAllCoroutines();
        DataMap dataMap = null;
        if (GameManager.Instance._modeGame != ModeGame.Classic)
        {
             
             // Map ids outside Classic are 1-based: id 1 reads dataMaps[0].
             dataMap = GameManager.Instance.dataMaps[idLevel - 1];
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Endless", "Endless", 1);
        }
        else
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Classic", "Level", "Level " + idLevel);
            dataMap = Resources.Load<DataMap>("Maps/Map" + idLevel);
        }

        StartCoroutine(Init(dataMap));
    }

    public void EffectBossDie(Vector3 pos)
    {
        effBossDie.transform.position = pos;
        effBossDie.gameObject.SetActive(true);
        SoundManager.instance.SoundBossDie();
        Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ => {
            effBossDie.SetActive(false);
        });
    }

    IEnumerator Init(DataMap dataMap)
    {
        _dataMap = dataMap;
        // The static enemy counter is reset to zero at each map start.
        countEnemies = 0;
        _idWave = 0;
        if (loadWave != null)
        {
            StopCoroutine(loadWave);
        }
        while (_idWave < _dataMap.Waves.Count)
        {
            // Yielding the coroutine handle waits for LoadWave to finish before _idWave moves on.
            yield return loadWave = StartCoroutine(LoadWave());
            _idWave++;
        }
    }

    IEnumerator LoadWave()
    {
        waveData = _dataMap.Waves[_idWave];

        // Clears the flag and cancels the last wave's timer so that an old timer cannot end this
        // wave early.
        completeDelay = false;
        if(runDelay != null)
        {
            StopCoroutine(runDelay);
        }
        if (!waveData.IsBoss)
        {
            if (waveData.isMoveDown)
            {
                EnemyManager.instance.LoadEnemyMoveDown(waveData, _dataMap.lsDataInfoEnemy[waveData.TypeEnemy]);
                runDelay = StartCoroutine(RunDelay(waveData.Delay));

            }
            else
            {
                if (waveData.IsUsePath)
                {
                    // The spawn coroutine runs on this component, so StopAllCoroutines here also
                    // stops spawning; the wave does not wait for it to finish.
                    StartCoroutine(EnemyManager.instance.LoadEnemy(waveData, _dataMap.lsDataInfoEnemy[waveData.TypeEnemy], waveData.NamePath));
                }
                else
                {
                    StartCoroutine(EnemyManager.instance.LoadEnemy(waveData, _dataMap.lsDataInfoEnemy[waveData.TypeEnemy], GetPosStart(waveData.posStart)));
                }
                   
                runDelay = StartCoroutine(RunDelay(waveData.Delay));
            }
        }
        else
        {
            // A boss wave first waits until every earlier enemy is gone.
            yield return new WaitUntil(() =>  countEnemies <= 0);

            SoundManager.instance.SoundBossWarning();

            bossWarning.Show();
            yield return new WaitForSeconds(4f);
            bossWarning.Hide();

            Boss boss = EnemyManager.instance.SpawnBoss(_dataMap.Boss);

            yield return new WaitUntil(() => boss._health <= 0);
        }

        // A normal wave ends at whichever comes first: with Delay 10 and the field cleared after 6
        // seconds, it moves on at 6 seconds.
        yield return new WaitUntil(CheckNextWave);
        // The 2-second pause is skipped only for move-down waves outside Classic.
        if (GameManager.Instance._modeGame == ModeGame.Classic || !waveData.isMoveDown)
        {
            yield return new WaitForSeconds(2);
        }

        // _idWave is an index, so with 5 waves this branch runs at index 4.
        if (_idWave >= _dataMap.Waves.Count - 1 )
        {
            yield return new WaitUntil(() => countEnemies <= 0);
            yield return new WaitForSeconds(3);

            if (GameManager.Instance._modeGame == ModeGame.Classic)
            {
                GamePlayManager.Instance.ChangePanel(StateGamePlay.COMPLETE);
            }
            else
            {
                // Because _idMap is 1-based, a value equal to the array length means the last map
                // has been played.
                if(_idMap >= GameManager.Instance.dataMaps.Length)
                {
                    GamePlayManager.Instance.ChangePanel(StateGamePlay.COMPLETE);
                }else
                {
                    // Init calls StopAllCoroutines, which ends this wave loop before the next map
                    // starts.
                    Init(_idMap + 1);
                }
            }
        }
    }

    IEnumerator RunDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        completeDelay = true;
    }

    bool CheckNextWave()
    {
       return completeDelay || countEnemies <= 0;
    }

    /// <summary>
    /// Vector2Int.zero means no start point, and a position with no match also returns null.
    /// </summary>
    public Transform GetPosStart(Vector2Int pos)
    {
        if(pos != Vector2Int.zero)
        {
            for (int i = 0; i < _listPos.Count; i++)
            {
                if (_listPos[i].Pos == pos)
                {
                    return _listPos[i].Target;                 
                }
            }
        }
       
        return null;
    }
}
