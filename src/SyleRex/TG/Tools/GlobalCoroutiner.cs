using System.Collections;
using UnityEngine;

namespace SyleRex.TG.Tools
{
	/// <summary>
	/// Runs coroutines for code that has no MonoBehaviour of its own, on a hidden object that
	/// lives for the whole game (made on first use).
	/// </summary>
	public class GlobalCoroutiner : MonoBehaviour
	{
		static GlobalCoroutiner instance;

		public static void StartGlobalCoroutine(IEnumerator routine)
		{
			if (instance == null)
			{
				var go = new GameObject("GlobalCoroutiner");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GlobalCoroutiner>();
			}
			instance.StartCoroutine(routine);
		}
	}
}
