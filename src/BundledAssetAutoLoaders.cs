/*
 * Concrete auto-loaders that apply a bundled asset to a target: prefab instances placed under a
 * parent, UI prefabs with a scale, TextMeshPro fonts, and images built from textures or from raw
 * bytes. Each pairs an OnAssetLoad that applies the asset with an UnloadAsset that undoes it,
 * destroying any sprite or texture it created. The delayed prefab variant can wait for the content
 * assistant and can keep its instance across a disable.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BundledAssetAutoLoader_Prefab : BundledAssetAutoLoader<GameObject>
{
    public bool SetPositionAndRotation = true;

    public Transform Parent;
    public Vector3 LocalPosition;
    public Vector3 LocalRotation;

    protected GameObject _instantiatedGameObject;

    /// <summary>
    /// Reset runs when the component is added in the editor, so the parent defaults to this
    /// object's transform.
    /// </summary>
    private void Reset()
    {
        Parent = transform;
    }

    /// <summary>
    /// The loaded object is an instance rather than the prefab asset. It is reparented and, if
    /// asked, given the configured local position and rotation, with LocalRotation read as Euler
    /// angles in degrees.
    /// </summary>
    protected override void OnAssetLoad(GameObject asset)
    {
        _instantiatedGameObject = asset;
        _instantiatedGameObject.transform.parent = Parent;
        if (SetPositionAndRotation)
        {
            _instantiatedGameObject.transform.localPosition = LocalPosition;
            _instantiatedGameObject.transform.localRotation = Quaternion.Euler(LocalRotation);
        }
    }

    /// <summary>
    /// Destroys the instance created at load.
    /// </summary>
    protected override void UnloadAsset()
    {
        Destroy(_instantiatedGameObject);
    }

    protected override GameObject SyncLoadOperation(AssetByGuidBundleReference asset) => ContentAssistant.main.LoadAndInstantiateResource(Asset, null, null);

    /// <summary>
    /// Placement is passed straight to the instantiate call here; OnAssetLoad then applies it again
    /// when the instance arrives.
    /// </summary>
    protected override void AsyncLoadOperation(AssetByGuidBundleReference asset, System.Action<GameObject> callback)
    {
        ContentAssistant.main.LoadAndInstantiateResourceAsync(Asset, Parent, LocalPosition, Quaternion.Euler(LocalRotation), ReactToAssetLoaded, null);
    }
}
/// <summary>
/// Adds a scale after the prefab placement and loads through the RectTransform-aware calls with
/// Parent.
/// </summary>
public class BundledAssetAutoLoader_UIPrefab : BundledAssetAutoLoader_Prefab
{
    public bool SetScale = true;
    public Vector3 Scale = Vector3.one;

    protected override void OnAssetLoad(GameObject asset)
    {
        base.OnAssetLoad(asset);
        // Skipped when no instance was produced.
        if (_instantiatedGameObject)
        {
            if (SetScale)
            {
                asset.transform.localScale = Scale;
            }
        }
    }

    protected override GameObject SyncLoadOperation(AssetByGuidBundleReference asset) => ContentAssistant.main.LoadFromBundleRectTranformSync(Asset, Parent, null);

    protected override void AsyncLoadOperation(AssetByGuidBundleReference asset, System.Action<GameObject> callback)
    {
        ContentAssistant.main.LoadAndInstantiateAndParentResourceWithRectTransformAsync(Asset, Parent, ReactToAssetLoaded, null);
    }
}
public class BundledAssetAutoLoader_TmpFontAsset : BundledAssetAutoLoader<TMP_FontAsset>
{
    public TMP_Text Target;

    private void Reset()
    {
        Target = GetComponent<TMP_Text>();
    }

    protected override void OnAssetLoad(TMP_FontAsset asset)
    {
        Target.font = asset;
    }

    /// <summary>
    /// Clears the font but does not destroy the font asset.
    /// </summary>
    protected override void UnloadAsset()
    {
        Target.font = null;
    }
}
public class BundledAssetAutoLoader_Image : BundledAssetAutoLoader<Texture2D>
{
    public Image TargetImage;

    private void Reset()
    {
        TargetImage = GetComponent<Image>();
    }

    /// <summary>
    /// The sprite covers the whole texture with its pivot at the centre; for a 256 by 128 texture
    /// the rect is 0 to 256 by 0 to 128.
    /// </summary>
    protected override void OnAssetLoad(Texture2D asset)
    {
        Sprite sprite = Sprite.Create(asset, new Rect(0, 0, asset.width, asset.height), new Vector2(0.5f, 0.5f));
        TargetImage.sprite = sprite;
    }

    protected override void UnloadAsset()
    {
        // Sprite.Create made a new object on load, so it is destroyed here rather than left
        // behind.
        if (TargetImage.sprite != null) Destroy(TargetImage.sprite);
        TargetImage.sprite = null;
    }
}
public class BundledAssetAutoLoader_ImageAsBytes : BundledAssetAutoLoader<TextAsset>
{
    public Image TargetImage;

    private void Reset()
    {
        TargetImage = GetComponent<Image>();
    }

    /// <summary>
    /// The text asset's bytes are decoded into a new texture. Both the texture and its sprite are
    /// kept so UnloadAsset can destroy exactly what was created.
    /// </summary>
    protected override void OnAssetLoad(TextAsset asset)
    {
        Texture2D texture = ContentAssistant.CreateTextureFromByteArray( asset.bytes);

        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        TargetImage.sprite = sprite;
        _createdTexture = texture;
        _createdSprite = sprite;
    }

    private Texture2D _createdTexture;
    private Sprite _createdSprite;

    protected override void UnloadAsset()
    {
        // The image lets go of the sprite before the sprite and texture are destroyed.
        TargetImage.sprite = null;
        if (_createdSprite != null) Destroy(_createdSprite);
        if (_createdTexture != null) Destroy(_createdTexture);
        _createdSprite = null;
        _createdTexture = null;
    }
}

/// <summary>
/// Prefab loader that can wait for the content assistant before loading.
/// </summary>
public class BundledAssetAutoLoader_PrefabDelayed : BundledAssetAutoLoader_Prefab
{
    public bool WaitForContentAssistant = true;

    /// <summary>
    /// Cancels a pending wait so it cannot load after disable. The instance is destroyed only with
    /// DestroyAssetOnDisable; otherwise it stays for reuse on the next enable.
    /// </summary>
    protected override void UnloadAsset()
    {
        if (_loadRoutineDelayed != null)
        {
            StopCoroutine(_loadRoutineDelayed);
            _loadRoutineDelayed = null;
        }
        if (DestroyAssetOnDisable) Destroy(_instantiatedGameObject);
    }

    protected override void LoadAsset()
    {
        // An instance kept across the disable is reused rather than joined by a second one.
        if (!DestroyAssetOnDisable && _instantiatedGameObject) return;
        // With the assistant missing, loading is deferred to a coroutine; the null check on the
        // handle keeps a second one from starting.
        if (WaitForContentAssistant && ContentAssistant.main == null && _loadRoutineDelayed == null)
        {
            _loadRoutineDelayed = WaitForContentAssistantAndLoad();
            StartCoroutine(_loadRoutineDelayed);
            return;
        }

        base.LoadAsset();
    }

    private IEnumerator _loadRoutineDelayed;
    
    /// <summary>
    /// Checks once per frame until the assistant exists, then loads and clears the handle so a
    /// later disable has nothing to stop.
    /// </summary>
    private IEnumerator WaitForContentAssistantAndLoad()
    {
        while (ContentAssistant.main == false)
        {
            yield return null;
        }

        base.LoadAsset();
        _loadRoutineDelayed = null;
    }
}
