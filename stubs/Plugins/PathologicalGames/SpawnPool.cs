// Stand-in for PathologicalGames' SpawnPool (PoolManager plug-in): a component holding one PrefabPool
// per prefab. Spawn hands out a pooled instance (made with Object.Instantiate when none is free, as a
// child of the pool's object), Despawn deactivates it and keeps it for reuse.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		/// <summary>
		/// The per-prefab options the pool was set up with (informational; CreatePrefabPool does the work).
		/// </summary>
		public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

		readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

		// Prefabs by name, as Spawn(string, ...) looks them up.
		readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		/// <summary>
		/// Adds the prefab pool and preloads its instances. A prefab that already has a pool is refused
		/// (logged).
		/// </summary>
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (GetPrefabPool(prefabPool.prefab) != null)
			{
				Debug.LogWarning("SpawnPool " + poolName + ": Prefab '" + prefabPool.prefab.name + "' is already in the pool.");
				return;
			}
			prefabPool.spawnPool = this;
			prefabPools.Add(prefabPool);
			prefabs[prefabPool.prefab.name] = prefabPool.prefab;
			prefabPool.PreloadInstances();
		}

		PrefabPool GetPrefabPool(Transform prefab)
		{
			foreach (PrefabPool p in prefabPools)
			{
				if (p.prefab == prefab)
				{
					return p;
				}
			}
			return null;
		}

		/// <summary>
		/// An instance of the pooled prefab with that name at the given place; a KeyNotFoundException when
		/// the pool has none, null when its limit is reached.
		/// </summary>
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			Transform prefab;
			if (!prefabs.TryGetValue(prefabName, out prefab))
			{
				throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'.");
			}
			return GetPrefabPool(prefab).SpawnInstance(pos, rot);
		}

		/// <summary>
		/// Whether the instance is live (spawned and not despawned) in this pool.
		/// </summary>
		public bool IsSpawned(Transform instance)
		{
			foreach (PrefabPool p in prefabPools)
			{
				if (p.spawned.Contains(instance))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Deactivates the instance and keeps it for reuse. An object this pool did not make is logged.
		/// </summary>
		public void Despawn(Transform instance)
		{
			foreach (PrefabPool p in prefabPools)
			{
				if (p.spawned.Contains(instance))
				{
					p.DespawnInstance(instance);
					return;
				}
				if (p.despawned.Contains(instance))
				{
					Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " has already been despawned.");
					return;
				}
			}
			Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " not found in SpawnPool");
		}

		/// <summary>
		/// Despawns the instance after `seconds`, if it is still live then.
		/// </summary>
		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnAfterSeconds(instance, seconds));
		}

		IEnumerator DespawnAfterSeconds(Transform instance, float seconds)
		{
			GameObject go = instance.gameObject;
			yield return new WaitForSeconds(seconds);
			if (go != null && go.activeSelf && IsSpawned(instance))
			{
				Despawn(instance);
			}
		}

		/// <summary>
		/// Despawns every live instance.
		/// </summary>
		public void DespawnAll()
		{
			foreach (PrefabPool p in prefabPools)
			{
				p.DespawnAll();
			}
		}

		void OnDestroy()
		{
			PoolManager.Pools.Forget(this);
		}
	}
}
