/*
 * Spawns and despawns instances through the PathologicalGames SpawnPool named PoolEffect. When
 * that pool is not registered, spawning falls back to Resources.Load plus Instantiate, and
 * despawning falls back to Object.Destroy. When the pool exists but lacks the prefab, spawning
 * logs an error and returns null with no fallback.
 */
using PathologicalGames;
using UnityEngine;

//资源池工具
//代替Instantiate和Destroy函数
public static class PoolPrefabHelper
{
    public static Transform SpawnPrefab(string prefab, Vector3 pos)
    {
        // Spawns with no rotation.
        return SpawnPrefab(prefab, pos, Quaternion.identity);
    }

    public static Transform SpawnPrefab(string prefab, Vector3 pos, Quaternion rot)
    {
        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue("PoolEffect", out pool))
        {
            Debug.LogWarning("找不到资源池[PoolEffect] 尝试动态加载资源!");
            // The same string is used as a Resources path here and as a pool key below.
            var tmpPrefab = Resources.Load<GameObject>(prefab);

            if (!tmpPrefab)
            {
                Debug.LogErrorFormat("找不到预设体[{0}]", prefab);
                return null;
            }

            GameObject obj = Object.Instantiate(tmpPrefab, pos, rot);
            return obj.transform;
        }

        // Only prefabs already registered in the pool can be spawned; unlike the missing-pool
        // case, there is no Resources fallback.
        if (pool.prefabPools.ContainsKey(prefab))
        {
            return pool.Spawn(prefab, pos, rot);
        }

        Debug.LogErrorFormat("[PoolEffect]找不到预设体[{0}]", prefab);

        return null;
    }

    public static Transform SpawnPrefab(string prefab, Vector3 pos, Quaternion rot, Transform parent)
    {
        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue("PoolEffect", out pool))
        {
            Debug.LogWarning("找不到资源池[PoolEffect] 尝试动态加载资源!");

            var tmpPrefab = Resources.Load<GameObject>(prefab);

            if (!tmpPrefab)
            {
                Debug.LogErrorFormat("找不到预设体[{0}]", prefab);
                return null;
            }

            GameObject obj = Object.Instantiate(tmpPrefab, pos, rot);
            // Setting Transform.parent keeps the world position, so pos stays the world-space
            // spawn point.
            obj.transform.parent = parent;

            return obj.transform;
        }

        if (pool.prefabPools.ContainsKey(prefab))
        {
            return pool.Spawn(prefab, pos, rot, parent);
        }

        Debug.LogErrorFormat("[PoolEffect]找不到预设体[{0}]", prefab);

        return null;
    }

    //回收实例
    public static void DespawnPrefab(Transform instance)
    {
        if (instance == null)
        {
            return;
        }

        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue("PoolEffect", out pool))
        {
            Object.Destroy(instance.gameObject);
            return;
        }

        // The despawned instance is handed back under the pool's group transform.
        pool.Despawn(instance, pool.group);
    }

    public static void DespawnPrefab(Transform instance, float delay)
    {
        if (instance == null)
        {
            return;
        }

        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue("PoolEffect", out pool))
        {
            // Without a pool, the object is destroyed after delay seconds.
            Object.Destroy(instance.gameObject, delay);
            return;
        }

        pool.Despawn(instance, delay, pool.group);
    }
}
