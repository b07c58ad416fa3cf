// Stand-in for the maker's scene-singleton bases (zf client framework, not shipped with the project).
// One component of T lives in the scene; it is reached as T._ or T.Instance. When the scene holds none,
// one is created on a new GameObject, the way a scene that contains it would provide it.
using System;
using UnityEngine;

public abstract class zfMonoBehaviourSingleton<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour
{
	public static T _
	{
		get { return Instance; }
	}
}

public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = SingletonLookup.Find<T>();
			}
			return instance;
		}
	}
}

internal static class SingletonLookup
{
	public static T Find<T>() where T : MonoBehaviour
	{
		var found = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
		if (found == null && !typeof(T).IsAbstract && !typeof(T).ContainsGenericParameters)
		{
			found = new GameObject(typeof(T).Name).AddComponent<T>();
		}
		return found;
	}
}
