using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands back an inactive instance made earlier, or a new copy of the prefab; the caller activates
/// it.
/// </summary>
public class Pool<T> where T : Component
{
    T _prefab;
    List<T> _items = new List<T>();

    public Pool(T prefab)
    {
        _prefab = prefab;
    }

    public T Spawn()
    {
        _items.RemoveAll(x => !x);
        for (int i = 0; i < _items.Count; i++)
        {
            if (!_items[i].gameObject.activeSelf)
            {
                return _items[i];
            }
        }
        T item = Object.Instantiate(_prefab);
        _items.Add(item);
        return item;
    }
}

public class PoolEnemy
{
    Dictionary<Enemy, Pool<Enemy>> _pools = new Dictionary<Enemy, Pool<Enemy>>();

    public Enemy Spawn(Enemy prefab)
    {
        Pool<Enemy> pool;
        if (!_pools.TryGetValue(prefab, out pool))
        {
            pool = new Pool<Enemy>(prefab);
            _pools.Add(prefab, pool);
        }
        return pool.Spawn();
    }
}
