// Stand-in for PathologicalGames' PrefabPool (PoolManager plug-in): the instances of one prefab in a
// SpawnPool, spawned and despawned. It preloads preloadAmount instances (at once, or with preloadTime
// spread over preloadFrames frames after preloadDelay seconds), may cap the total
// (limitInstances/limitAmount, reusing the oldest when limitFIFO) and may destroy despawned instances
// above cullAbove, cullMaxPerPass at a time every cullDelay seconds (cullDespawned).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public bool preloadTime = false;
		public int preloadFrames = 2;
		public float preloadDelay = 0f;
		public bool limitInstances = false;
		public int limitAmount = 100;
		public bool limitFIFO = false;
		public bool cullDespawned = false;
		public int cullAbove = 50;
		public int cullDelay = 60;
		public int cullMaxPerPass = 5;

		internal SpawnPool spawnPool;
		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();
		bool cullingActive = false;
		bool preloaded = false;

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		public int totalCount { get { return spawned.Count + despawned.Count; } }

		internal void PreloadInstances()
		{
			if (preloaded)
			{
				return;
			}
			preloaded = true;
			int amount = preloadAmount;
			if (limitInstances && amount > limitAmount)
			{
				amount = limitAmount;
			}
			if (preloadTime && amount > totalCount)
			{
				spawnPool.StartCoroutine(PreloadOverTime(amount));
				return;
			}
			while (totalCount < amount)
			{
				PreloadOne();
			}
		}

		void PreloadOne()
		{
			Transform inst = SpawnNew(Vector3.zero, Quaternion.identity);
			DespawnInstance(inst);
		}

		IEnumerator PreloadOverTime(int amount)
		{
			yield return new WaitForSeconds(preloadDelay);
			int frames = Mathf.Max(1, preloadFrames);
			int perFrame = Mathf.Max(1, (amount - totalCount + frames - 1) / frames);
			while (totalCount < amount)
			{
				for (int i = 0; i < perFrame && totalCount < amount; i++)
				{
					PreloadOne();
				}
				yield return null;
			}
		}

		/// <summary>
		/// A despawned instance made live again, else a new one; null when the limit is reached and
		/// limitFIFO is off.
		/// </summary>
		internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
		{
			Transform inst;
			if (despawned.Count == 0)
			{
				if (limitInstances && totalCount >= limitAmount)
				{
					if (!limitFIFO || spawned.Count == 0)
					{
						return null;
					}
					// Reuses the oldest live instance.
					DespawnInstance(spawned[0]);
				}
				else
				{
					return SpawnNew(pos, rot);
				}
			}
			inst = despawned[0];
			despawned.RemoveAt(0);
			spawned.Add(inst);
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			return inst;
		}

		Transform SpawnNew(Vector3 pos, Quaternion rot)
		{
			GameObject go = Object.Instantiate(prefab.gameObject) as GameObject;
			Transform inst = go.transform;
			inst.parent = spawnPool.transform;
			inst.position = pos;
			inst.rotation = rot;
			go.name = prefab.name + (totalCount + 1).ToString("000");
			spawned.Add(inst);
			return inst;
		}

		internal void DespawnInstance(Transform xform)
		{
			spawned.Remove(xform);
			if (!despawned.Contains(xform))
			{
				despawned.Add(xform);
			}
			xform.gameObject.SetActive(false);
			if (cullDespawned && !cullingActive && despawned.Count > cullAbove)
			{
				cullingActive = true;
				spawnPool.StartCoroutine(CullDespawned());
			}
		}

		IEnumerator CullDespawned()
		{
			yield return new WaitForSeconds(cullDelay);
			while (despawned.Count > cullAbove)
			{
				for (int i = 0; i < cullMaxPerPass && despawned.Count > cullAbove; i++)
				{
					Transform inst = despawned[0];
					despawned.RemoveAt(0);
					if (inst != null)
					{
						Object.Destroy(inst.gameObject);
					}
				}
				yield return new WaitForSeconds(cullDelay);
			}
			cullingActive = false;
		}

		internal void DespawnAll()
		{
			foreach (Transform inst in spawned.ToArray())
			{
				DespawnInstance(inst);
			}
		}
	}
}
