using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved data: coins, chosen ship, settings, level reached and ships owned. Kept as
/// JSON in PlayerPrefs; a first run starts from Resources/Data/RootData.json.
/// </summary>
[Serializable]
public class RootData
{
    const string KEY = "RootData";

    public InfoData Info;
    public ChallengeData Challenge;
    public List<Player> Players;

    public static RootData Load()
    {
        string json = PlayerPrefs.GetString(KEY, string.Empty);
        if (json != string.Empty)
        {
            return JsonUtility.FromJson<RootData>(json);
        }
        return Resources.Load<DefaultData>("Data/RootData").Root;
    }

    public void Save()
    {
        PlayerPrefs.SetString(KEY, JsonUtility.ToJson(this));
    }

    /// <summary>
    /// Same rule as the unlock button: the level reached is above the ship's unlock level and the
    /// coins cover its price.
    /// </summary>
    public void UnLock(int id)
    {
        Player player = Players[id];
        if (player.state == 1 || Challenge.max_level <= player.level_unlock || Info.coin < player.coin)
        {
            return;
        }
        Info.coin -= player.coin;
        player.state = 1;
        Save();
    }

    public void CheckMaxLevel(int level)
    {
        if (level > Challenge.max_level)
        {
            Challenge.max_level = level;
            Save();
        }
    }
}

[Serializable]
public class InfoData
{
    public int coin;
    public int select;
    public bool Sound = true;
    public bool Music = true;
    public int hiScore;
}

[Serializable]
public class ChallengeData
{
    public int current_level = 1;
    public int max_level = 1;
}

/// <summary>
/// A ship: state 1 is owned; coin is its price, level_unlock the level to pass before buying it.
/// </summary>
[Serializable]
public class Player
{
    public int state;
    public int coin;
    public int level_unlock;
    public int level_damager;
}

public class DefaultData : ScriptableObject
{
    public RootData Root;
}
