/*
 * Serializable containers for level data: DataMap lists a level's waves, the enemy stats per type
 * and the boss, while WaveData, DataInfoEnemy and DataInfoBoss each hold one entry and ApiInfor
 * holds three strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level's waves, read from Resources/Maps/MapN.json. lsDataInfoEnemy is indexed by the
/// waves' TypeEnemy.
/// </summary>
public class DataMap : ScriptableObject
{
    public List<WaveData> Waves;
    public List<DataInfoEnemy> lsDataInfoEnemy;
    public DataInfoBoss Boss;
}

[Serializable]
public class WaveData
{
    public int TypeEnemy;
    public int CountEnemy;
    /// <summary>
    /// Starts as an empty list, so a WaveData built in code has no items rather than null.
    /// </summary>
    public List<TypeBonus> Items = new List<TypeBonus>();
    public bool isMoveDown;
    public bool IsUsePath;
    public string NamePath;
    public int CountLoop = 1;
    public Vector2Int posStart;
    public float Delay;
    public bool IsBoss;
}

[Serializable]
public class DataInfoEnemy
{
    public float Health;
    public float Delay;
    public float Speed;
}

[Serializable]
public class DataInfoBoss
{
    public TypeBoss typeBoss;
    public float Health;
}

[Serializable]
public class ApiInfor
{
    public string UnityId = string.Empty;
    public string StoreLink = string.Empty;
    public string BundleId = string.Empty;
}
