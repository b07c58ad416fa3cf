// Stand-in for Prime31's TrashMan object pool: spawn hands out an active instance of a prefab (a despawned one
// again, or a new clone); despawn deactivates the instance and takes it out of its parent, back into the pool.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
	static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	static GameObject container;

	public static GameObject spawn(GameObject prefab, Vector3? position = null, Quaternion? rotation = null)
	{
		GameObject instance = null;
		if (pools.TryGetValue(prefab, out var pool))
			while (instance == null && pool.Count > 0)
				instance = pool.Pop();
		if (instance == null)
		{
			instance = Object.Instantiate(prefab);
			prefabOf[instance] = prefab;
		}
		instance.transform.SetParent(null);
		if (position.HasValue)
			instance.transform.position = position.Value;
		if (rotation.HasValue)
			instance.transform.rotation = rotation.Value;
		instance.SetActive(true);
		return instance;
	}

	public static void despawn(GameObject instance)
	{
		if (!prefabOf.TryGetValue(instance, out var prefab))
		{
			Object.Destroy(instance);
			return;
		}
		instance.SetActive(false);
		if (container == null)
			container = new GameObject("[TrashMan]");
		instance.transform.SetParent(container.transform);
		if (!pools.TryGetValue(prefab, out var pool))
			pools[prefab] = pool = new Stack<GameObject>();
		pool.Push(instance);
	}
}
