using UnityEngine;



/// <summary>
/// For I2 Localization only and for the specific purpose of expanding I2's LanguageSource object to allow for
/// context-dependent font associations.
/// </summary>
public class I2FontLoader : MonoBehaviour
{
    //
    // Serializable data
    //

    [SerializeField] CkFontLoader.LanguageFontAssociation[] LanguageFontAssociations;


    //
    // Public API
    //

    public bool DoNotDestroyOnLoad;


    //
    // Messages
    //

    void Awake()
    {
        // Keeps this loader, and its associations, alive across scene loads.
        if (DoNotDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void OnEnable()
    {
        Log.Message("Enabling I2 Font Loader (and Source): " + name);

        // Loading is skipped if CkFontLoader is absent at enable time. It is only retried on the
        // next enable.
        if (LanguageFontAssociations != null && LanguageFontAssociations.Length > 0
            && MonoService<CkFontLoader>.HasInstance())
        {
            MonoService<CkFontLoader>.Instance.LoadAuxiliaryLanguageFontAssociations(LanguageFontAssociations, true);
        }
    }

    void OnDisable()
    {
        Log.Message("Disabling I2 Font Loader (and Source): " + name);

        if (LanguageFontAssociations != null && LanguageFontAssociations.Length > 0
            && MonoService<CkFontLoader>.HasInstance())
        {
            // Mirrors the load in OnEnable, so disabling removes what enabling added.
            MonoService<CkFontLoader>.Instance.UnloadLanguageFontAssociations(LanguageFontAssociations, false);
        }
    }
}
