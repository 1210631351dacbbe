/*
 * A ScriptableObject listing per-region metadata and turning region ids into localized titles,
 * asset names and bundle references. Each Metadata substitutes its RegionId into name templates,
 * so region 5 gives "region5_bundle", "region5_data" and "region5_thumbnail.jpg". It caches those
 * names and picks either the region's own bundle or the baked core bundle, depending on
 * RegionManager. A lookup dictionary is built lazily from the serialized _regions list on first
 * access, and later reads and AddMetadata go through it.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using I2.Loc;

public class RegionsMetadata : ScriptableObject
{
    private const string _idNameKey = "{0}";
    private const string _regionBundleName = "region{0}_bundle";
    private const string _regionDataName = "region{0}_data";
    private const string _regionThumbnailName = "region{0}_thumbnail.jpg";

    [System.Serializable]
    public class Metadata
    {
        [ValidateInput("RegionIdValid")]
        public int RegionId = -1;

        [Required]
        public string TitleLocalizationKey;
        
        private TextAsset _thumbnailJpegBytes;
        
        private AssetByGuidBundleReference _regionDataRef;
        private AssetByGuidBundleReference _regionThumbnailRef;

        private const string _bakedBundleName = "baked_core";
        private string _configBundleName;
        private string _regionDataName;
        private string _regionThumbnailName;

        private bool RegionIdValid(int id)
        {
            return id > -1;
        }

        /// <summary>
        /// A missing translation falls back to the raw key, so the title is never empty when a key
        /// is set.
        /// </summary>
        public string TitleLocalized
        {
            get
            {
                string loc = string.Empty;
                if (!LocalizationManager.TryGetTermTranslation(TitleLocalizationKey, out loc))
                {
                    loc = TitleLocalizationKey;
                }
                return loc;
            }
        }

        /// <summary>
        /// The thumbnail loads only once the region's chosen bundle is loaded. Until then the
        /// getter returns null and tries again on the next access. After a successful load the
        /// result is kept.
        /// </summary>
        public TextAsset ThumbnailJpegBytes
        {
            get
            {
                if (_thumbnailJpegBytes == null)
                {
                    if (ContentAssistant.main.IsAssetBundleLoaded(_regionBundleName))
                    {
                        _thumbnailJpegBytes = ContentAssistant.main.LoadResource<TextAsset>(RegionThumbnailRef, () =>
                        {
                            Log.Error("Failed to asset bundle load thumbnail for region: " + RegionId);
                        });
                    }
                }
                return _thumbnailJpegBytes;
            }
        }
                
        /// <summary>
        /// The reference is built only when IsValid reports false. Its bundle name is fixed at
        /// build time, so later changes to the bundle choice do not affect an already valid
        /// reference.
        /// </summary>
        public AssetByGuidBundleReference RegionDataRef
        {
            get
            {
                if(!_regionDataRef.IsValid())
                {
                    _regionDataRef = new AssetByGuidBundleReference();
                    _regionDataRef.AssetName = RegionDataName;
                    _regionDataRef.AssetBundleName = _regionBundleName;
                    _regionDataRef.AssetType = typeof(RegionDisplayData);
                }

                return _regionDataRef;
            }
        }        

        public AssetByGuidBundleReference RegionThumbnailRef
        {
            get
            {
                if (!_regionThumbnailRef.IsValid())
                {
                    _regionThumbnailRef = new AssetByGuidBundleReference();
                    _regionThumbnailRef.AssetName = RegionThumbnailName;
                    _regionThumbnailRef.AssetBundleName = _regionBundleName;
                    _regionThumbnailRef.AssetType = typeof(TextAsset);
                } 
                return _regionThumbnailRef;
            }
        }

        /// <summary>
        /// This private property shares the outer constant's name, which is why the template is
        /// reached through RegionsMetadata._regionBundleName. The region-specific name is cached,
        /// but the choice between it and the baked bundle is re-evaluated on every call.
        /// </summary>
        private string _regionBundleName
        {
            get
            {
                if(string.IsNullOrEmpty(_configBundleName))
                {
                    _configBundleName = RegionsMetadata._regionBundleName.Replace(_idNameKey, RegionId.ToString());
                }

                return RegionManager.RegionConfigBundleNodeExists(RegionId) ? _configBundleName : _bakedBundleName;
            }            
        }

        public string RegionDataName
        {
            get
            {
                if(string.IsNullOrEmpty(_regionDataName))
                {
                    _regionDataName = RegionsMetadata._regionDataName.Replace(_idNameKey, RegionId.ToString());
                }
                return _regionDataName;
            }            
        }

        public string RegionThumbnailName
        {
            get
            {
                if (string.IsNullOrEmpty(_regionThumbnailName))
                {
                    _regionThumbnailName = RegionsMetadata._regionThumbnailName.Replace(_idNameKey, RegionId.ToString());
                }
                return _regionThumbnailName;
            }            
        }
    }

    [Required]
    public LanguageSource LocalizationSourcePrefab;
    public CkFontLoader.LanguageFontAssociation[] LanguageFontAssociations;

    [SerializeField]
    private List<Metadata> _regions = new List<Metadata>();

    /// <summary>
    /// The cache is built once. Later edits to _regions are not reflected, and AddMetadata writes
    /// only to the cache, not to the serialized list.
    /// </summary>
    private NiceDictionary<int, Metadata> _cachedMeta;
    private NiceDictionary<int, Metadata> _metadatas
    {
        get
        {
            if (_cachedMeta == null)
            {
                _cachedMeta = new NiceDictionary<int, Metadata>();
                foreach (Metadata meta in _regions)
                {
                    // For duplicate region ids, the first entry in _regions wins and the later
                    // ones are logged and skipped.
                    if (_cachedMeta.ContainsKey(meta.RegionId))
                    {
                        Debug.LogError("RegionsMetadata already contains region ID: " + meta.RegionId);
                        continue;
                    }
                    _cachedMeta[meta.RegionId] = meta;
                }
            }
            return _cachedMeta;
        }
    }

    /// <summary>
    /// This returns null, with a warning, when the id has no entry, so callers must handle null.
    /// </summary>
    public Metadata GetMetadata(int regionId)
    {
        Metadata meta = null;
        if (!_metadatas.TryGetValue(regionId, out meta))
        {
            Debug.LogWarning("Missing metadata for region ID: " + regionId);
        }                
        return meta;
    }

    public void AddMetadata(int id, Metadata meta)
    {
        _metadatas[id] = meta;
    }    
}
