/*
 * Drives one spot on a style shelf. SetState records the style, shows only the state and tag
 * objects that match, and adds or removes a selected overlay. It then hands the style to an icon
 * component that is loaded from a bundle once and reused afterwards. A click on the spot equips
 * the icon's style when it is owned, or opens a style info popup whose purchase callback redraws
 * the icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectionsClaudeStyleShelfItem : MonoBehaviour
{
    public enum ShelfItemState
    {
        Default,
        Locked,
        Unlocked
    }

    public enum ShelfItemStateTags
    {
        NoTag,
        /// <summary>
        /// The shelf's GetStyleTag yields only NoTag or SelectedTag, never this value.
        /// </summary>
        NewTag,
        SelectedTag
    }

    private const string _logPrefix = "CollectionsClaudeStyleShelfItem";

    [Serializable]
    public struct ShelStateGameObjectAssociation
    {
        public ShelfItemState State;
        public GameObject Prefab;
    }

    /// <summary>
    /// Each entry's object is active only while the spot's state equals its State; several entries
    /// may share one state.
    /// </summary>
    [SerializeField]
    public List<ShelStateGameObjectAssociation> States;

    [Serializable]
    public struct ShelfTagsGameObjectAssociation
    {
        public ShelfItemStateTags Tags;
        public GameObject         Prefab;
    }

    [SerializeField]
    public List<ShelfTagsGameObjectAssociation> Tags;
    public AssetByGuidBundleReference SelectedStylePrefab;

    private GameObject _selectedStylePrefabGO;

    [SerializeField]
    private AssetByGuidBundleReference _iconStylePrefab;
    /// <summary>
    /// Icon instance loaded under _iconRoot on the first SetState and reused on every later call.
    /// </summary>
    private GameObject _cachedIconPrefab;

    [SerializeField]
    private Transform _iconRoot;

    private CollectionsClaudeStyleIcon _iconStyleComponent;
    private ShelfItemState _state;
    private ShelfItemStateTags _stateTags;
    public Style m_Style {get;private set; }

    /// <summary>
    /// The steps run in order: state and tag objects first, then the overlay, then the icon, which
    /// is loaded before its component is looked up. A null style, as shelves pass for empty spots,
    /// goes through to the icon unchanged. forceDisable only reaches the icon.
    /// </summary>
    public void SetState(Style style, ShelfItemState state, ShelfItemStateTags tags, bool forceDisable = false)
    {
        m_Style = style;
        _state = state;
        _stateTags = tags;

        for (int i = 0; i < States.Count; i++)
        {
            // If no entry matches the state, every state object ends up hidden.
            bool isActive = States[i].State == _state;
            States[i].Prefab.SetActive(isActive);
        }

        for (int i = 0; i < Tags.Count; i++)
        {
            bool isActive = Tags[i].Tags == _stateTags;
            Tags[i].Prefab.SetActive(isActive);
        }

        UpdateSelectedView(tags);

        if (!_cachedIconPrefab)
        {
            if (_iconStylePrefab.IsValid())
            {
                _cachedIconPrefab = ContentAssistant.main.LoadFromBundleRectTranformSync(_iconStylePrefab,_iconRoot);
            }
            else
            {
                Log.Error(_logPrefix, "Please assign _iconStylePrefab in inspector, and make sure that prefab is bundled");
            }
        }

        //Hack to make sure that pool does't add (Clone) suffix to object name
        if (_cachedIconPrefab && _cachedIconPrefab.name.Contains("(Clone)"))
        {
            _cachedIconPrefab.name = _cachedIconPrefab.name.Replace("(Clone)", string.Empty);
        }

        if (_cachedIconPrefab)
        {
            _iconStyleComponent = _cachedIconPrefab.GetComponent<CollectionsClaudeStyleIcon>();
        }
        else
        {
            Log.Error(_logPrefix, "Can't spawn _iconStylePrefab");
        }

        if (_iconStyleComponent)
        {
            _iconStyleComponent.SetStyleIcon(m_Style,forceDisable);
        }
        else
        {
            Log.Error(_logPrefix, "Can't get _iconStyleComponent component from spawned style icon");
        }
    }

    /// <summary>
    /// While SelectedTag holds, the overlay is loaded once under this item. Any other tag destroys
    /// it, so it is created again on the next selection.
    /// </summary>
    private void UpdateSelectedView(ShelfItemStateTags tags)
    {
        if (tags == ShelfItemStateTags.SelectedTag)
        {
            if (!_selectedStylePrefabGO)
            {
                _selectedStylePrefabGO = ContentAssistant.main.LoadFromBundleRectTranformSync(SelectedStylePrefab, transform);
            }
            return;
        }

        Destroy(_selectedStylePrefabGO);
    }

    public void OnButtonClick()
    {
        string styleId = string.Empty;
        if (_iconStyleComponent != null)
        {
            // The style comes from the icon component rather than from m_Style, so the click acts
            // on whatever style the icon currently holds.
            Style previewedStyle = _iconStyleComponent.EquipedStyle;
            if (previewedStyle != null)
            {
                styleId = previewedStyle.Id;
                if (MonoService<StylesAssistant>.Instance.IsStyleOwned(styleId))
                {
                    MonoService<StylesAssistant>.Instance.SetCurrentStyle(styleId);
                    Log.Message(_logPrefix, " On style equipped: " + styleId);
                }
                else
                {
                    // For a style that is not owned, the popup receives the style and OnPurchase
                    // as its arguments.
                    Action onPurchase = OnPurchase;
                    UIAssistant.Instance.ShowDialog("StyleInfoPopup",previewedStyle,onPurchase);
                }
            }
        }

        Log.Message(_logPrefix, "User just clicked on StyleShelfItem. " + name + " with style: " + styleId);
    }

    /// <summary>
    /// Redraws the icon with the stored style, leaving forceDisable at its default, without
    /// changing the state or tags.
    /// </summary>
    private void OnPurchase()
    {
        if (_iconStyleComponent)
        {
            _iconStyleComponent.SetStyleIcon(m_Style);
        }
    }
}
