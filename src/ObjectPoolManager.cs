using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// Optional settings copied into a PrefabPool by New; the limit and cull values are applied only
/// when their matching flag is true.
/// </summary>
public class PrefabPoolParameter
{
    public bool isLimitInstances;

    public bool isLimitFIFO;

    public int limitAmount;

    public bool isCullDespawned;

    public int cullAbove;

    public int cullDelay;

    public int cullMaxPerPass;    
}

/// <summary>
/// Wraps PoolManager pools and keeps a record of which prefabs were preloaded into each pool, so
/// Spawn can choose between pooling and a plain instantiate.
/// </summary>
public class ObjectPoolManager
{
    private SpawnPool defaultPool;

    public SpawnPool globalPool;

    /// <summary>
    /// Pool name -&gt; prefab resource paths preloaded into that pool; Spawn takes the pooled path
    /// only for names listed here.
    /// </summary>
    private Dictionary<string, List<string>> preLoadFileList = new Dictionary<string, List<string>>();
    
    public ObjectPoolManager()
    {
    }

    #region 单例模式

    private static ObjectPoolManager instance = null;

    public static ObjectPoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ObjectPoolManager();
            }

            return instance;
        }
    }
    #endregion

    public void SetDefaultPool(SpawnPool spawnPool)
    {
        defaultPool = spawnPool;
    }

    /// <summary>
    /// Only the first call creates the pool; later calls return the existing pool and ignore
    /// poolName and owner. It also becomes the default pool.
    /// </summary>
    public SpawnPool CreateGlobalPool(string poolName, GameObject owner)
    {
        if (globalPool == null)
        {
            globalPool = PoolManager.Pools.Create(poolName, owner);
            defaultPool = globalPool;
        }
        return globalPool;
    }
    /// <summary>
    /// Create SpawnPool
    /// </summary>
    /// <param name="poolName"></param>
    /// <returns></returns>
    public SpawnPool CreatePool(string poolName)
    {
        SpawnPool spawnPool = PoolManager.Pools.Create(poolName);
        return spawnPool;
    }

    /// <summary>
    /// Create SpawnPool and attach the pool to an existing GameObject
    /// </summary>
    /// <param name="poolName"></param>
    /// <param name="owner"></param>
    /// <returns></returns>
    public SpawnPool CreatePool(string poolName, GameObject owner)
    {
        SpawnPool spawnPool = PoolManager.Pools.Create(poolName, owner);
        return spawnPool;
    }

    /// <summary>
    /// Instantiate Create a reusable prefab pool.
    /// </summary>
    /// <param name="prefabName">Prefab Resources name</param>
    /// <param name="count">Instantiate Count</param>
    public void New(string prefabName, int count)
    {
        this.New(defaultPool, prefabName, count, null);
    }

    /// <summary>
    /// Instantiate Create a reusable prefab pool.
    /// </summary>
    /// <param name="poolName">Pool Name</param>
    /// <param name="prefabName">Prefab Resources name</param>
    /// <param name="count">Instantiate Count</param>
    public void New(string poolName, string prefabName, int count)
    {
        this.New(poolName, prefabName, count, null);
    }

    /// <summary>
    /// Instantiate Create a reusable prefab pool.
    /// </summary>
    /// <param name="spawnPool">Spawn Pool</param>
    /// <param name="prefabName">Prefab Resources name</param>
    /// <param name="count">Instantiate Count</param>
    public void New(SpawnPool spawnPool, string prefabName, int count)
    {
        this.New(spawnPool, prefabName, count, null);
    }

    /// <summary>
    /// Instantiate Create a reusable prefab pool.
    /// </summary>
    /// <param name="poolName">Pool Name</param>
    /// <param name="prefabName">Prefab Resources name</param>
    /// <param name="count">Instantiate Count</param>
    public void New(string poolName, string prefabName, int count, PrefabPoolParameter prefabPoolParameter)
    {
        // Looks the pool up by name through the PoolManager indexer; the pool must already exist.
        SpawnPool spawnPool = PoolManager.Pools[poolName];
        this.New(spawnPool, prefabName, count, prefabPoolParameter);
    }

    /// <summary>
    /// Instantiate Create a reusable prefab pool.
    /// </summary>
    /// <param name="spawnPool">Spawn Pool</param>
    /// <param name="prefabName">Prefab Resources name</param>
    /// <param name="count">Instantiate Count</param>
    public void New(SpawnPool spawnPool, string prefabName, int count, PrefabPoolParameter prefabPoolParameter)
    {
        //transform in prefab.
        GameObject go = ResourcesManager.Instance.ResourcesLoad(prefabName) as GameObject;

        // A prefab that fails to load is silently skipped: it is not recorded, so later Spawn
        // calls fall back to ResourcesLoadInstance.
        if (go == null)
        {
            return;
        }

        //Record to the list.
        if (preLoadFileList.ContainsKey(spawnPool.poolName))
        {
            // Recording a path twice is avoided, but a new PrefabPool is still built and added on
            // every call.
            if (!preLoadFileList[spawnPool.poolName].Contains(prefabName))
            {
                preLoadFileList[spawnPool.poolName].Add(prefabName);
            }
        }
        else
        {
            List<string> prefabList = new List<string>();
            prefabList.Add(prefabName);
            preLoadFileList.Add(spawnPool.poolName, prefabList);
        }
        PrefabPool prefabPool = new PrefabPool(go.transform);
        // count becomes the preload amount, the number of instances made in advance.
        prefabPool.preloadAmount = count;
        if (prefabPoolParameter != null)
        {
            prefabPool.limitInstances = prefabPoolParameter.isLimitInstances;
            if (prefabPool.limitInstances)
            {
                prefabPool.limitFIFO = prefabPoolParameter.isLimitFIFO;
                prefabPool.limitAmount = prefabPoolParameter.limitAmount;
            }
            prefabPool.cullDespawned = prefabPoolParameter.isCullDespawned;
            if (prefabPool.cullDespawned)
            {
                prefabPool.cullAbove = prefabPoolParameter.cullAbove;
                prefabPool.cullDelay = prefabPoolParameter.cullDelay;
                prefabPool.cullMaxPerPass = prefabPoolParameter.cullMaxPerPass;
            }
        }
        // Registers the options on the pool before CreatePrefabPool preloads the instances.
        spawnPool._perPrefabPoolOptions.Add(prefabPool);
        //PreLoad PrefabPool.
        spawnPool.CreatePrefabPool(prefabPool);
    }

    /// <summary>
    /// Spawn an Instance of a Prefab
    /// </summary>
    /// <param name="prefab">An instance of this prefab will be returned.</param>
    /// <param name="position">The position of the new instance.</param>
    /// <param name="rotation">The rotation that the new instance will have.</param>
    /// <returns></returns>
    public GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation)
    {
        return this.Spawn(defaultPool, prefabName, position, rotation);
    }

    /// <summary>
    /// Spawn an Instance of a Prefab
    /// </summary>
    /// <param name="poolName">PoolName.</param>
    /// <param name="prefab">An instance of this prefab will be returned.</param>
    /// <param name="position">The position of the new instance.</param>
    /// <param name="rotation">The rotation that the new instance will have.</param>
    /// <returns></returns>
    public GameObject Spawn(string poolName, string prefabName, Vector3 position, Quaternion rotation)
    {
        SpawnPool spawnPool = PoolManager.Pools[poolName];
        return this.Spawn(spawnPool, prefabName, position, rotation);
    }

    /// <summary>
    /// Spawn an Instance of a Prefab
    /// </summary>
    /// <param name="spawnPool">SpawnPool.</param>
    /// <param name="prefab">An instance of this prefab will be returned.</param>
    /// <param name="position">The position of the new instance.</param>
    /// <param name="rotation">The rotation that the new instance will have.</param>
    /// <returns></returns>
    public GameObject Spawn(SpawnPool spawnPool, string prefabName, Vector3 position, Quaternion rotation)
    {
        if (preLoadFileList.ContainsKey(spawnPool.poolName) && preLoadFileList[spawnPool.poolName].Contains(prefabName))
        {
			// The pool keys prefabs by the object name, which is the last segment of the resource
			// path, so "Effects/Hit" spawns as "Hit".
			string[] prefabNameArray = prefabName.Split('/');
            Transform instance = spawnPool.Spawn(prefabNameArray[prefabNameArray.Length - 1], position, rotation);
            if (instance == null)
            {
                return null;
            }
			PreLoadObject preLoadObject = instance.gameObject.GetComponent<PreLoadObject>();

            // The pool name is stamped on first spawn and reused on later reuses, so Despawn can
            // find the owning pool.
            if (preLoadObject == null)
            {
                preLoadObject = instance.gameObject.AddComponent<PreLoadObject>();
                preLoadObject.poolName = spawnPool.poolName;
            }
            return instance.gameObject;
        }
        else
        {
			// Prefabs that were never preloaded are instantiated directly and carry no
			// PreLoadObject, so Despawn destroys them instead of pooling them.
			return ResourcesManager.Instance.ResourcesLoadInstance(prefabName,position,rotation);
        }
    }

    /// <summary>
    /// Despawn the specified instance.
    /// </summary>
    /// <param name="instance"></param>
    public void Despawn(GameObject gameObject)
    {
        PreLoadObject preLoadObject = gameObject.GetComponent<PreLoadObject>();
        if (preLoadObject != null)
        {
            SpawnPool spawnPool = PoolManager.Pools[preLoadObject.poolName];
            // An instance that is already despawned is left alone, so a second Despawn does not
            // return it to the pool twice.
            if (spawnPool.IsSpawned(gameObject.transform))
            {
                spawnPool.Despawn(gameObject.transform);
            }
        }
        else
        {
            // Objects with no PreLoadObject did not come from a pool, so they are destroyed.
            Object.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Despawn the specified instance overload process.
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="time">Time seconds.</param>
    public void Despawn(GameObject gameObject, float time)
    {
        PreLoadObject preLoadObject = gameObject.GetComponent<PreLoadObject>();
        if (preLoadObject != null)
        {
            SpawnPool spawnPool = PoolManager.Pools[preLoadObject.poolName];
            if (spawnPool.IsSpawned(gameObject.transform))
            {
                spawnPool.Despawn(gameObject.transform, time);
            }
        }
        else
        {
            Object.Destroy(gameObject, time);
        }
    }

    /// <summary>
    /// Despawns all active instances in a spawned pool.
    /// </summary>
    /// <param name="poolName">Pool name</param>
    public void DespawnAll(string poolName)
    {
        if (PoolManager.Pools.ContainsKey(poolName))
        {
            SpawnPool spawnPool = PoolManager.Pools[poolName];
            spawnPool.DespawnAll();
        }
    }

    /// <summary>
    /// Despawns all active instances in a spawned pool.
    /// </summary>
    /// <param name="spawnPool"></param>
    public void DespawnAll(SpawnPool spawnPool)
    {
        spawnPool.DespawnAll();
    }

    /// <summary>
    /// Despawns all active instances in a default spawned pool.
    /// </summary>
    public void DespawnAll()
    {
        // Throws if no default pool has been set through SetDefaultPool or CreateGlobalPool.
        defaultPool.DespawnAll();
    }

    /// <summary>
    /// Destroys the pool.
    /// </summary>
    /// <param name="poolName">Pool name.</param>
    public void DestoryPool(string poolName)
    {
        if (preLoadFileList.ContainsKey(poolName))
        {
            preLoadFileList.Remove(poolName);
        }
        if (PoolManager.Pools.ContainsKey(poolName))
        {
            SpawnPool spawnPool = PoolManager.Pools[poolName];

            // When the pool being destroyed is the default, the default falls back to the global
            // pool, which may be null if none was created.
            if (spawnPool == defaultPool)
            {
                defaultPool = globalPool;
            }
            PoolManager.Pools.Destroy(poolName);
        }
    }
}

/// <summary>
/// Marker added to pooled instances, recording which pool they belong to.
/// </summary>
public class PreLoadObject : MonoBehaviour
{
    public string poolName;
}
