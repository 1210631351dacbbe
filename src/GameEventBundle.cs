using UnityEngine;

/// <summary>
/// Optional data asset of a bundle. Init runs after loading. GetMyGenericData returns null unless a
/// subclass overrides it, and callers cast the result.
/// </summary>
public class GameEventBundleInitExt : ScriptableObject {
    /// <summary>
    /// <para>
    /// This function is called just after object is loaded.
    /// </para>
    /// </summary>
    public virtual void Init() {
    }

    /// <summary>
    /// Get's the subclasses specific data structure exposed as an object type that can be cast later.
    /// </summary>
    /// <returns></returns>
    public virtual System.Object GetMyGenericData() {
        return null;
    }
}

public class GameEventBundleInitializer : IBundleInitialize {
    public AssetByGuidBundleReference PrefabReference;

    public I2.Loc.LanguageSource LocalizationData;
    public CkFontLoader.LanguageFontAssociation[] LanguageFontAssociations;
    public NotificationCollection Notifications;
    
    [Tooltip("Optional Data Object")]
    public GameEventBundleInitExt AdditionalDataObject;

    /// <summary>
    /// Each part is optional and skipped when unset. The localization source is instantiated from
    /// its GameObject.
    /// </summary>
    public override void Initialize() {
        if (LocalizationData != null) {
            GameObject.Instantiate(LocalizationData.gameObject);
        }
        if (AdditionalDataObject != null) {
            AdditionalDataObject.Init();
        }

        // Fonts load only if there are associations and a font loader instance already exists.
        // Otherwise they are skipped without a log.
        if (LanguageFontAssociations != null && LanguageFontAssociations.Length > 0 && MonoService<CkFontLoader>.HasInstance()) {
            MonoService<CkFontLoader>.Instance.LoadAuxiliaryLanguageFontAssociations(LanguageFontAssociations, true);
        }

        if (Notifications != null) {
            Notifications.RegisterNotifications();
        }
    }
}
