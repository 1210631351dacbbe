/*
 * Describes a style asset with an id, an icon and a bundle reference to its prefab. Prefab loads
 * lazily through ContentAssistant on first access and is cached; the failure callback logs the
 * bundle name. StyleLocalization holds the title key, the unlock-method key and the keys filling
 * its numbered placeholders.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewStyleDefinition", menuName = "Styles/Style Definition", order = 10000)]
public class StyleDefinition : ScriptableObject
{
    public string Id;

    public Sprite Icon;

    public AssetByGuidBundleReference PrefabReference;
    private GameObject _prefab;
    public GameObject Prefab
    {
        get
        {
            // A null load result leaves the cache empty, so each later access tries loading again.
            if(_prefab == null)
            {
                _prefab = ContentAssistant.main.LoadResource<GameObject>(PrefabReference, () =>
                {
                    Debug.LogError("[StyleDefinition] Could not load prefab reference: " + PrefabReference.AssetBundleName);
                });
            }
            return _prefab;
        }
    }
}

[System.Serializable]
public class StyleLocalization
{
    public string Name;
    public string UnlockMethod;
    public string[] ReplacementKeys;
}
