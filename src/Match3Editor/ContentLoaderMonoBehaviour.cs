using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
	/// <summary>
	/// Hands the editor the content objects of a game.
	/// </summary>
	public abstract class ContentLoaderMonoBehaviour : MonoBehaviour
	{
		public abstract List<GameObject> GetContents ();
	}
}
