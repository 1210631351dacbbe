/*
 * Renders one row of the region list. SetRegion stores the definition and shows the child object
 * tied to the given state. For ordinary regions it also writes the title, level range and number
 * into every assigned text and loads the thumbnail into every icon, while the two special states
 * stop after switching the view. Thumbnails come from JPEG bytes in the region metadata through a
 * JpegBytesGenericLoader on the same object, with the first icon's original sprite as the
 * fallback. OnScrollChange loads or unloads the thumbnail depending on how far the row is from the
 * viewport.
 */
using JetBrains.Annotations;
using I2.Loc;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(LayoutElement))]
public class RegionListItemGeneral : MonoBehaviour
{
    private RegionState _regionState;
    [SerializeField]
    private LayoutElement _layoutElement;
    [SerializeField]
    public List<RegionViewStateToGameObject> Views = new List<RegionViewStateToGameObject>();

    public Image[] RegionIcons;
    private Sprite _sprite;

    [SerializeField]
    private TMP_Text[] _regionNames;
    [SerializeField]
    private TMP_Text[] _regionLevelsRanges;
    [SerializeField]
    private TMP_Text[] _regionNumbers;

    [SerializeField]
    private string _levelsRangeLocKey = "Region_Level_Range";
    private ScrollRect _scrollRect;
    private RectTransform _rectTransform;
    private JpegBytesGenericLoader _jpegBytesLoader;
    private Sprite _defaultSprite;
    /// <summary>
    /// Shared by every item and filled only once, on the first call.
    /// </summary>
    private static Vector3[] _viewCorners = null;


    public RegionManager.RegionDefinition RegionDataVisual { get; private set; }

    private void Awake()
    {
        // Needs at least one entry in RegionIcons; this sprite is what LoadThumbnail falls back
        // to.
        _defaultSprite = RegionIcons[0].sprite;
    }

    public int CurrentRegionId { get; private set; }

    public void SetRegion(RegionManager.RegionDefinition regionDataVisual, RegionState state, ScrollRect scrollRect = null)
    {
        CurrentRegionId = regionDataVisual.Id;
        _rectTransform = GetComponent<RectTransform>();
        RegionDataVisual = regionDataVisual;
        _regionState = state;
        SwitchView(_regionState);

        // For the two special entries the labels and icons are left as they were.
        if (_regionState == RegionState.MODE04_RoyalTournament || _regionState == RegionState.MODE05_MoreRegions)
        {
            return;
        }

        string regionMetadataRegionTitle = regionDataVisual.Metadata.TitleLocalized;

        for (int i = 0; i < _regionNames.Length; i++)
        {
            _regionNames[i].text = regionMetadataRegionTitle;
        }

        // Used when the term has no translation.
        string langKeyValue = "LOC_LEVELS: {0}";
        if (I2.Loc.LocalizationManager.TryGetTermTranslation(_levelsRangeLocKey, out string translatedValue))
        {
            langKeyValue = translatedValue;
        }
        // Turns a single placeholder into a range. Example: "Levels: {0}" with LevelIdMin 1 and
        // LevelIdMax 20 becomes "Levels: {0}-{1}" and then "Levels: 1-20".
        langKeyValue = langKeyValue.Replace("{0}", "{0}-{1}");
        string currentValueForRegion = string.Format(langKeyValue, regionDataVisual.LevelIdMin, regionDataVisual.LevelIdMax);
        
        for (int i = 0; i < _regionLevelsRanges.Length; i++)
        {
            _regionLevelsRanges[i].text = currentValueForRegion;
        }

        for (int i = 0; i < _regionNumbers.Length; i++)
        {
            _regionNumbers[i].text = regionDataVisual.Id.ToString();
        }

        LoadThumbnail();
    }

    [Button()]
    public void LoadThumbnail()
    {
        var regionThumbnailJpegBytes = RegionDataVisual.Metadata.ThumbnailJpegBytes;
        // With no thumbnail bytes the row shows the default sprite instead.
        if (!regionThumbnailJpegBytes)
        {
            SetSprites(_defaultSprite);
            return;
        }

        // Looked up once and kept.
        if (!_jpegBytesLoader)
        {
            _jpegBytesLoader = this.GetComponent<JpegBytesGenericLoader>();
        }
        // The loader writes the sprite back through the ref; if it is still unset, the icons keep
        // their current sprite.
        _jpegBytesLoader.ManualLoad(regionThumbnailJpegBytes, ref _sprite);
        if (!_sprite)
        {
            Debug.LogError($"Sprite is not provided for region: {RegionDataVisual.Id}");
        }
        else
        {
            SetSprites(_sprite);
        }
    }

    [Button()]
    public void UnloadThumbnail()
    {
        // Clears the icons to no sprite at all, not to the default.
        _sprite = null;
        SetSprites(null);
    }

    private void SetSprites(Sprite sprite)
    {
        for (int i = 0; i < RegionIcons.Length; i++)
        {
            RegionIcons[i].sprite = sprite;
        }
    }

    private void SwitchView(RegionState state)
    {
        // Every entry matching the state is shown and every other one is hidden; if none match,
        // nothing is shown.
        for (int i = 0; i < Views.Count; i++)
        {
            var view = Views[i];
            view.View.SetActive(view.State == state);
        }
    }

    private void OnScrollChange(Vector2 delta)
    {
        if (_viewCorners == null)
        {
            _viewCorners = new Vector3[4];
            _scrollRect.viewport.GetWorldCorners(_viewCorners);
        }

        // Unity returns world corners as bottom-left, top-left, top-right, bottom-right, so index
        // 0 gives the lower edge and index 1 the upper.
        float viewportMinY = _viewCorners[0].y;
        float viewportMaxY = _viewCorners[1].y;
        float viewportHeight = viewportMaxY - viewportMinY;
        // The load band reaches two viewport heights past each edge. Example: a viewport from 0 to
        // 1000 keeps thumbnails for rows that reach into -2000 to 3000 and unloads rows wholly
        // outside it.
        float imgLoadHeight = viewportHeight * 2f;

        var rectCorners = new Vector3[4];
        _rectTransform.GetWorldCorners(rectCorners);

        float bottomMinY = rectCorners[0].y;
        float topMaxY = rectCorners[1].y;

        if (bottomMinY > viewportMaxY + imgLoadHeight || topMaxY < viewportMinY - imgLoadHeight)
        {
            // > UnloadImg
            UnloadThumbnail();
        }
        else
        {
            // > LoadImg
            LoadThumbnail();            
        }
    }

    [Serializable]
    public struct RegionViewStateToGameObject
    {
        public RegionState State;
        public GameObject View;
    }
}
