// Stand-in for the maker's logger (_GarvoVoLibs.Db): writes through Debug.Log.
using System;
using UnityEngine;

namespace _GarvoVoLibs
{
	public static class Db
	{
		public static void Log(string message)
		{
			Debug.Log(message);
		}

		public static void Log(string message, object context)
		{
			Debug.Log(message + " " + context);
		}

		public static void LogError(string message)
		{
			Debug.LogError(message);
		}

		public static void LogWarning(string message, object context)
		{
			Debug.LogWarning(message + " " + context);
		}

		public static void LogException(string message, Exception ex)
		{
			Debug.LogError(message + " " + ex);
		}
	}
}
