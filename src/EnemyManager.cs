/*
 * Spawns regular enemies from one shared pool, keeps one reusable instance per boss type, and
 * releases a wave's enemies over time. LoadMap's wave routine chooses one of three spawn routines:
 * a coroutine that places enemies at a start transform, a coroutine that sends them along a named
 * path, or an immediate burst of five. Each spawned enemy receives the wave's health and
 * DataInfoEnemy, and one randomly chosen slot carries the wave's first item id. Start must run
 * before any spawn call because it creates the pools and sizes the boss list.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyManager : BaseSingleton<EnemyManager>
{
    public Enemy[] enemyPrefabs;
    public Boss[] bossPrefabs;

    public List<Boss> lsBoss;
    PoolEnemy poolEnemy;

    public EnemyEffectDie prefabEnemyDie;
    public Enemy1Attack prefabEnemy1Attack;

    public Pool<EnemyEffectDie> poolEnemyDie;
    public Pool<Enemy1Attack> poolEnemy1Attack;

    public BulletManager BulletEnemy4Manager;

    public BulletManager BulletEnemy5Manager;

    public BulletManager BulletEnemy6Manager;

    public BulletManager BulletEnemy8Manager;

    private void Start()
    {
        // One null slot per boss prefab lets SpawnBoss index by boss type and detect a boss that
        // has not been created yet.
        lsBoss = new List<Boss>();
     
        for (int i = 0; i < bossPrefabs.Length; i++)
        {
            lsBoss.Add(null);
        }

        poolEnemy = new PoolEnemy();
           
        poolEnemyDie = new Pool<EnemyEffectDie>(prefabEnemyDie);
        poolEnemy1Attack = new Pool<Enemy1Attack>(prefabEnemy1Attack);
    }

    public Enemy PoolEnemyWithId(int id)
    {
       return poolEnemy.Spawn(enemyPrefabs[id]);
    }

    public Boss SpawnBoss(DataInfoBoss infoBoss)
    {
        // The boss enum value indexes both bossPrefabs and lsBoss, so the enum order must match
        // the prefab array order.
        int idBoss = (int)infoBoss.typeBoss;

        Boss boss = lsBoss[idBoss];

        // Unity's bool check treats a destroyed boss like a missing one, so it is instantiated
        // again; otherwise the same instance is re-initialised for later waves.
        if (!boss)
        {
            boss = Instantiate(bossPrefabs[idBoss]);
            lsBoss[idBoss] = boss;
        }

        boss.Init(infoBoss);
        return boss;
    }

    public Enemy Enemy14Pool()
    {
       return poolEnemy.Spawn(enemyPrefabs[1]);
     
    }
    public Enemy Enemy23Pool()
    {
        return poolEnemy.Spawn(enemyPrefabs[0]);

    }
    public IEnumerator LoadEnemy(WaveData waveData, DataInfoEnemy infoEnemy, Transform trnStart)
    {

        // Picks which spawn slot gets the item; int Random.Range excludes the maximum, so
        // CountEnemy 6 gives 0 to 5. With CountEnemy 0 the loop spawns nothing.
        int indexEnemy = Random.Range(0, waveData.CountEnemy);

        // Only the first entry of the wave's item list is used, and -1 marks no drop.
        int idItem = waveData.Items.Count > 0 ? (int)waveData.Items[0] : -1;

        for (int i = 0; i < waveData.CountEnemy; i++)
        {
            // The Unity null check ends the coroutine if this manager was destroyed during a
            // delay.
            if(!this)
            {
                yield break;
            }
            Enemy enemy = poolEnemy.Spawn(enemyPrefabs[waveData.TypeEnemy]);
            // Kills any tweens still running on the pooled transform, such as a path tween from an
            // earlier use, before it is repositioned.
            enemy.transform.DOKill();

            // When GetPosStart found no start point, the enemy keeps whatever position it already
            // has.
            if(trnStart)
            {
                enemy.transform.SetPositionAndRotation(trnStart.position, Quaternion.identity);
            }

            enemy._settings.Health = infoEnemy.Health;
            enemy._settings.DataInfo = infoEnemy;
            enemy._idItem = i == indexEnemy ? idItem : -1;

            enemy.Init();

            yield return new WaitForSeconds(infoEnemy.Delay);
        }
    }

    public IEnumerator LoadEnemy(WaveData waveData, DataInfoEnemy infoEnemy,  string Path)
    {
        int indexEnemy = Random.Range(0, waveData.CountEnemy);
        // Chosen independently of indexEnemy, so one enemy can be both the attacker and the item
        // carrier.
        int indexAttack = Random.Range(0, waveData.CountEnemy);
        int idItem = waveData.Items.Count > 0 ? (int)waveData.Items[0] : -1;

        for (int i = 0; i < waveData.CountEnemy; i++)
        {
            if(!this || !gameObject.activeInHierarchy)
            {
                yield break;
            }
            Enemy enemy = poolEnemy.Spawn(enemyPrefabs[waveData.TypeEnemy]);
            // When the path tween finishes after CountLoop loops, the enemy is killed and
            // clearAllEnemy is set to false, which loses the "Defeat all Enemies" star in
            // CountStars.
            enemy.transform.MovePath(infoEnemy.Speed, Path, waveData.CountLoop).OnComplete(()=>
            {
                enemy.SetDie();
                GamePlayManager.Instance.clearAllEnemy = false;
            });

            enemy.isAttack = i == indexAttack;

            enemy._settings.Health = infoEnemy.Health;
            enemy._settings.DataInfo = infoEnemy;
            enemy._idItem = i == indexEnemy ? idItem : -1;
            enemy.Init(true);

            yield return new WaitForSeconds(infoEnemy.Delay);
        }
    }

    public void LoadEnemyMoveDown(WaveData waveData, DataInfoEnemy infoEnemy)
    {
        int indexEnemy = Random.Range(0, waveData.CountEnemy);

        int idItem = waveData.Items.Count > 0 ? (int)waveData.Items[0] : -1;

        // Spawns exactly five enemies, passing each one its slot index i as well as the speed.
        for (int i = 0; i < 5; i++)
        {
            Enemy enemy = poolEnemy.Spawn(enemyPrefabs[waveData.TypeEnemy]);
            enemy._settings.Health = infoEnemy.Health;
            enemy._settings.DataInfo = infoEnemy;
            enemy._idItem = i == indexEnemy ? idItem : -1;
            enemy.InitMoveDowm(i, infoEnemy.Speed);
        }
    }
}
