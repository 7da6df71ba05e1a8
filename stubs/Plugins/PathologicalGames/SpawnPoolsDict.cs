// Stand-in for PathologicalGames' SpawnPoolsDict (PoolManager plug-in): the table of pools by name,
// which makes pools (on a new GameObject or an existing one) and destroys them.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		/// <summary>
		/// Makes a pool on a new GameObject named poolName + "Pool".
		/// </summary>
		public SpawnPool Create(string poolName)
		{
			GameObject owner = new GameObject(poolName + "Pool");
			return Create(poolName, owner);
		}

		/// <summary>
		/// Makes a pool on the given GameObject; its instances become children of that object.
		/// </summary>
		public SpawnPool Create(string poolName, GameObject owner)
		{
			if (ContainsKey(poolName))
			{
				Debug.LogError("A pool with the name '" + poolName + "' already exists.");
				return null;
			}
			SpawnPool pool = owner.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			pools[poolName] = pool;
			return pool;
		}

		public bool ContainsKey(string poolName)
		{
			SpawnPool pool;
			return pools.TryGetValue(poolName, out pool) && pool != null;
		}

		/// <summary>
		/// The pool of that name; a KeyNotFoundException when there is none.
		/// </summary>
		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!pools.TryGetValue(poolName, out pool) || pool == null)
				{
					throw new KeyNotFoundException("A Pool with the name '" + poolName + "' not found.");
				}
				return pool;
			}
		}

		/// <summary>
		/// Destroys the pool's GameObject (and so its instances) and forgets the pool. Answers false when
		/// there is no such pool.
		/// </summary>
		public bool Destroy(string poolName)
		{
			SpawnPool pool;
			if (!pools.TryGetValue(poolName, out pool))
			{
				Debug.LogError("Unable to destroy '" + poolName + "'. Not in SpawnPoolsDict");
				return false;
			}
			pools.Remove(poolName);
			if (pool != null)
			{
				Object.Destroy(pool.gameObject);
			}
			return true;
		}

		internal void Forget(SpawnPool pool)
		{
			SpawnPool known;
			if (pool.poolName != null && pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool))
			{
				pools.Remove(pool.poolName);
			}
		}
	}
}
