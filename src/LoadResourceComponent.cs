/*
 * On its first enable, instantiates DirectReference if that is set, otherwise the asset at Path.
 * The result is kept, so later enables do not load it again.
 */
using UnityEngine;

public class LoadResourceComponent : MonoBehaviour
{
    public string Path;
    public GameObject DirectReference;

    private GameObject _loadedResource;

    protected void OnEnable()
    {
        if (_loadedResource == null)
        {
            if (DirectReference != null)
            {
                _loadedResource = gameObject.LoadFromPrefab(DirectReference);
            }
            else
            {
                _loadedResource = gameObject.LoadFromResources(Path);
            }
        }
    }
}
