using System.Collections.Generic;
using UnityEngine;

namespace Match3Editor
{
    /// <summary>
    /// Hands the level editor the content prefabs (pieces, blockers, ...) of one game.
    /// </summary>
    public abstract class ContentLoaderMonoBehaviour : MonoBehaviour
    {
        public abstract List<GameObject> GetContents();
    }
}
