using UnityEngine;

namespace SharedCore
{
    /// <summary>
    /// Holds the task tree of a GameObject; its owner advances it.
    /// </summary>
    public class RootTask : MonoBehaviour
    {
        public Task task = new Task("Root");
    }
}
