using System.Collections.Generic;
using UnityEngine;

namespace OHM.UnityToolkit.Pooling
{
	public static class PoolsManager
	{
		// Free instances, by prefab.
		private static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
		// The pool of every instance made here.
		private static readonly Dictionary<GameObject, Stack<GameObject>> poolOfInstance = new Dictionary<GameObject, Stack<GameObject>>();
		private static readonly HashSet<GameObject> freeInstances = new HashSet<GameObject>();
		private static Transform holder;

		public static T InstantiatePrefab<T>(T prefab, Transform parent) where T : Component
		{
			return InstantiatePrefab(prefab, parent, prefab.transform.localPosition);
		}

		public static T InstantiatePrefab<T>(T prefab, Transform parent, Vector3 localPosition) where T : Component
		{
			Stack<GameObject> pool;
			if (!pools.TryGetValue(prefab.gameObject, out pool))
			{
				pool = new Stack<GameObject>();
				pools.Add(prefab.gameObject, pool);
			}

			T instance = null;
			while (instance == null && pool.Count > 0)
			{
				GameObject free = pool.Pop();
				freeInstances.Remove(free);
				if (free == null)
				{
					// Destroyed while free (its holder went with it).
					poolOfInstance.Remove(free);
					continue;
				}
				instance = free.GetComponent<T>();
			}

			if (instance == null)
			{
				instance = Object.Instantiate(prefab);
				poolOfInstance.Add(instance.gameObject, pool);
			}

			instance.gameObject.SetActive(false);
			Transform transform = instance.transform;
			transform.SetParent(parent, false);
			transform.localPosition = localPosition;
			transform.localRotation = prefab.transform.localRotation;
			transform.localScale = prefab.transform.localScale;

			foreach (PooledObjectListener listener in instance.GetComponentsInChildren<PooledObjectListener>(true))
			{
				listener.OnReset();
			}
			return instance;
		}

		public static void ReleaseObject(GameObject go)
		{
			Stack<GameObject> pool;
			if (!poolOfInstance.TryGetValue(go, out pool))
			{
				Object.Destroy(go);
				return;
			}
			if (freeInstances.Contains(go))
			{
				return;
			}

			foreach (PooledObjectListener listener in go.transform.GetComponentsInChildren<PooledObjectListener>(true))
			{
				listener.OnRelease();
			}
			go.SetActive(false);
			go.transform.SetParent(GetHolder(), false);
			freeInstances.Add(go);
			pool.Push(go);
		}

		public static void ReleaseAllPooledChildren(Transform root)
		{
			List<GameObject> pooled = new List<GameObject>();
			CollectPooledChildren(root, pooled);

			// Deepest first, so nested pooled objects leave their parent before it is released.
			for (int i = pooled.Count - 1; i >= 0; i--)
			{
				ReleaseObject(pooled[i]);
			}
		}

		// Pre-order walk, inactive children included.
		private static void CollectPooledChildren(Transform parent, List<GameObject> pooled)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (poolOfInstance.ContainsKey(child.gameObject) && !freeInstances.Contains(child.gameObject))
				{
					pooled.Add(child.gameObject);
				}
				CollectPooledChildren(child, pooled);
			}
		}

		private static Transform GetHolder()
		{
			if (holder == null)
			{
				holder = new GameObject("Pools").transform;
			}
			return holder;
		}
	}
}
