// Stand-in for PoolManager (PathologicalGames), the object pool: SpawnPools register by name in
// PoolManager.Pools; Spawn reuses a despawned instance of a prefab or makes one, Despawn puts one back.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		/// <summary>The live pools by poolName.</summary>
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		/// <summary>The name this pool registers under; the object's name when left empty.</summary>
		public string poolName = string.Empty;

		/// <summary>The prefabs this pool can spawn, by name.</summary>
		public Dictionary<string, Transform> prefabPools = new Dictionary<string, Transform>();

		[NonSerialized] readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
		[NonSerialized] readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();

		/// <summary>The transform spawned instances live under.</summary>
		public Transform group { get { return transform; } }

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = name;
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
				PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) { return Spawn(prefabName, pos, rot, group); }

		/// <summary>An active instance of the prefab at pos and rot under parent; null for an unknown prefab.</summary>
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			Transform prefab;
			if (!prefabPools.TryGetValue(prefabName, out prefab) || !prefab)
			{
				Debug.LogError("SpawnPool " + poolName + ": no prefab " + prefabName);
				return null;
			}
			Transform instance = null;
			List<Transform> idle;
			if (despawned.TryGetValue(prefabName, out idle))
			{
				idle.RemoveAll(t => !t);
				if (idle.Count > 0)
				{
					instance = idle[idle.Count - 1];
					idle.RemoveAt(idle.Count - 1);
				}
			}
			if (instance == null)
				instance = UnityEngine.Object.Instantiate(prefab.gameObject, pos, rot).transform;
			spawned[instance] = prefabName;
			instance.parent = parent;
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
			return instance;
		}

		/// <summary>Deactivates the instance and moves it under parent; this pool's own instances wait there for reuse.</summary>
		public void Despawn(Transform instance, Transform parent)
		{
			if (!instance) return;
			instance.gameObject.SetActive(false);
			instance.parent = parent;
			string prefabName;
			if (!spawned.TryGetValue(instance, out prefabName))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned here");
				return;
			}
			spawned.Remove(instance);
			List<Transform> idle;
			if (!despawned.TryGetValue(prefabName, out idle)) despawned[prefabName] = idle = new List<Transform>();
			idle.Add(instance);
		}

		public void Despawn(Transform instance, float seconds, Transform parent)
		{
			StartCoroutine(DespawnLater(instance, seconds, parent));
		}

		IEnumerator DespawnLater(Transform instance, float seconds, Transform parent)
		{
			yield return new WaitForSeconds(seconds);
			if (instance && spawned.ContainsKey(instance)) Despawn(instance, parent);
		}
	}
}
