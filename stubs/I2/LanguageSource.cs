// Stand-in for I2 Localization (Inter Illusion): the language source, the Localize component and the small types around them.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    [Serializable]
    public class LanguageData
    {
        public string Name, Code;
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        /// <summary>One translation per language of the source, in the order of its mLanguages.</summary>
        public string[] Languages = new string[0];
    }

    /// <summary>A table of terms and their translations; it takes part in the look-ups while it lives.</summary>
    public class LanguageSource : MonoBehaviour
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();

        [NonSerialized] Dictionary<string, TermData> index;

        void Awake() { LocalizationManager.AddSource(this); }

        void OnDestroy() { LocalizationManager.RemoveSource(this); }

        public int GetLanguageIndex(string language) { return mLanguages.FindIndex(data => data.Name == language); }

        public TermData GetTermData(string term)
        {
            if (index == null || index.Count != mTerms.Count)
            {
                index = new Dictionary<string, TermData>();
                foreach (var data in mTerms) index[data.Term] = data;
            }
            return index.TryGetValue(term, out var found) ? found : null;
        }

        public bool TryGetTranslation(string term, string language, out string translation)
        {
            int languageIndex = GetLanguageIndex(language);
            var data = languageIndex < 0 ? null : GetTermData(term);
            translation = data != null && languageIndex < data.Languages.Length ? data.Languages[languageIndex] : null;
            if (string.IsNullOrEmpty(translation)) translation = null;
            return translation != null;
        }
    }

    /// <summary>Puts the translation of its Term into the text component beside it, again on every language change.</summary>
    public class Localize : MonoBehaviour
    {
        /// <summary>The translation being applied; a LocalizeCallBack may change it before it reaches the text.</summary>
        public static string MainTranslation;

        public string mTerm;
        public EventCallback LocalizeCallBack = new EventCallback();

        public string Term { get { return mTerm; } set { SetTerm(value); } }

        public void SetTerm(string term)
        {
            mTerm = term;
            OnLocalize(true);
        }

        void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalizeAll;
            OnLocalize();
        }

        void OnDisable() { LocalizationManager.OnLocalizeEvent -= OnLocalizeAll; }

        void OnLocalizeAll() { OnLocalize(); }

        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!enabled || !gameObject.activeInHierarchy)) return;
            if (string.IsNullOrEmpty(mTerm) || !LocalizationManager.TryGetTermTranslation(mTerm, out MainTranslation)) return;
            LocalizeCallBack?.Execute(this);
            MainTranslation = LocalizationManager.ApplyGlobalParams(MainTranslation);
            var tmpText = GetComponent<TMP_Text>();
            if (tmpText != null) tmpText.text = MainTranslation;
            else
            {
                var uiText = GetComponent<UnityEngine.UI.Text>();
                if (uiText != null) uiText.text = MainTranslation;
            }
        }
    }

    /// <summary>A method the inspector names on a target object, called by name.</summary>
    [Serializable]
    public class EventCallback
    {
        public MonoBehaviour Target;
        public string MethodName = string.Empty;

        public bool HasCallback() { return Target != null && !string.IsNullOrEmpty(MethodName); }

        public void Execute(UnityEngine.Object sender = null)
        {
            if (!HasCallback()) return;
            var method = Target.GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(Target, null);
        }
    }

    /// <summary>A term that reads as its translation and is set from a string.</summary>
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString value) { return value.ToString(); }

        public static implicit operator LocalizedString(string term) { return new LocalizedString { mTerm = term }; }

        public override string ToString() { return LocalizationManager.GetTermTranslation(mTerm); }
    }

    /// <summary>Gives values to the {[NAME]} parameters of the texts that Localize applies, while enabled.</summary>
    public abstract class RegisterGlobalParameters : MonoBehaviour
    {
        public virtual void OnEnable()
        {
            if (!LocalizationManager.ParamManagers.Contains(this)) LocalizationManager.ParamManagers.Add(this);
            LocalizationManager.LocalizeAll();
        }

        public virtual void OnDisable() { LocalizationManager.ParamManagers.Remove(this); }

        public virtual string GetParameterValue(string ParamName) { return null; }
    }

    public interface IResourceManager_Bundles
    {
        T LoadFromBundle<T>(string path) where T : UnityEngine.Object;
    }

    public class ResourceManager
    {
        public static ResourceManager pInstance { get; } = new ResourceManager();

        public readonly List<IResourceManager_Bundles> mBundleManagers = new List<IResourceManager_Bundles>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TermsPopupAttribute : Attribute { }
}
