/*
 * Asset describing one level-up reward tier: its id, the collection threshold that unlocks it, its
 * rewards and a chest visual name. The display prefab loads on first use, the localized name comes
 * from the LevelUpCard on that prefab, and ownership is looked up in LevelUpManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class LevelUpgradeRewardData : ScriptableObject
{
    public string Id;
    [SerializeField] private AssetByGuidBundleReference DisplayPrefab;
    
    private GameObject _loadedPrefab;
    public GameObject Prefab {
        get
        {
            // The prefab is loaded once and the same instance is returned afterwards.
            if (!_loadedPrefab)
            {
                _loadedPrefab = ContentAssistant.main.LoadResource<GameObject>(DisplayPrefab);
            }
            return _loadedPrefab;
        }
    }
    
    public int Threshold { get; set; }
    public List<RewardData> Rewards { get; set; }
    public string ChestVisual { get; set; }

    private string _cachedLocalizedName;
    public string LocalizedName {
        get
        {
            // When the prefab lacks a LevelUpCard or its Localize component, nothing is cached and
            // the lookup repeats on each access.
            if (string.IsNullOrEmpty(_cachedLocalizedName)) {
                var cardComponent = Prefab.GetComponent<LevelUpCard>();
                if (cardComponent && cardComponent.UpgradeNameLocalizeComponent) {
                    var localizeTerm = cardComponent.UpgradeNameLocalizeComponent.Term;
                    _cachedLocalizedName = I2.Loc.LocalizationManager.GetTermTranslation(localizeTerm);
                }
            }
            return _cachedLocalizedName;
        }
    }

    public RewardVisual ChestVisualType {
        get {
            return RewardData.ParseRewardVisual(ChestVisual);
        }
    }

    /// <summary>
    /// Owned means this Id appears in LevelUpManager's received upgrades.
    /// </summary>
    public bool IsOwned => MonoService<LevelUpManager>.Instance.ReceivedUpgrades.Contains(Id);
}
