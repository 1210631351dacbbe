/*
 * Builds the data for the region list dialog each time the dialog is enabled. It reads every
 * region definition from the RegionManager service, sorts them by Id from highest to lowest and
 * puts two special end-of-content entries in front. It then hands the result to the infinite
 * scroll. The scroll reads that list in its own Start, so Init has to run before it, and enabling
 * the dialog does this.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using SyleRex.TG.Example;
using SyleRex.TG.Leaderboards;
using Sirenix.OdinInspector;
using UnityEngine;

public class RegionListDialogUI : DialogPanel
{
    [SerializeField]
    private RegionListInfiniteScroll leaderboardInfiniteScroll;

    /// <summary>
    /// Built once on first use and reused on every later enable.
    /// </summary>
    private List<RegionDefinitionPrefabProvider> _endOfContentRegions;

    [Header("Template prefabs")]
    [SerializeField]
    [Required("Please assign prefab that will be used as last item in the region scroll list. Example Coming Soon item")]
    [Tooltip("Please assign prefab that will be used as last item in the region scroll list. Example Coming Soon item")]
    private AssetByGuidBundleReference _regionListItemLastItemTemplate;
    [SerializeField]
    [Required("Please assign prefab that used as region preview item in the region scroll list")]
    [Tooltip("Please assign prefab that used as region preview item in the region scroll list")]
    private AssetByGuidBundleReference _regionListItemTemplate;

    private List<RegionDefinitionPrefabProvider> EndOfContentRegions
    {
        get
        {
            if (_endOfContentRegions == null)
            {
                _endOfContentRegions = new List<RegionDefinitionPrefabProvider>(2);
                // FillItemWithData in the scroll maps an Id of -2 to the Royal Tournament state
                // and -1 to the more-regions state, matching the numbers passed here.
                _endOfContentRegions.Add(new RegionDefinitionPrefabProvider(null, -2, null));
                _endOfContentRegions.Add(new RegionDefinitionPrefabProvider(null, -1, null));
            }

            return _endOfContentRegions;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SpawnScrollItems();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected void SpawnScrollItems()
    {
        // This timing key must match the BenchmarkEnd call at the end of the method.
        RegionManager.BenchmarkStart("RegionList.Init");
        SharedCore.Core.KeyedCollectionGeneric<int, RegionManager.RegionDefinition> regionDefinitions = MonoService<RegionManager>.Instance.GetRegionDefinitions();

        // DESC order
        IOrderedEnumerable<RegionManager.RegionDefinition> regions = regionDefinitions.Select(region => region).OrderByDescending(region => region.Id);
        // Example: regions 1, 2, 3 become 3, 2, 1 here.
        LinkedList<RegionManager.RegionDefinition> regionsLinkedList = new LinkedList<RegionManager.RegionDefinition>(regions);

        // Each entry is added at the head, so the later one ends up first: 3, 2, 1 becomes -1, -2,
        // 3, 2, 1.
        foreach (RegionDefinitionPrefabProvider regionDefinition in EndOfContentRegions)
        {
            regionsLinkedList.AddFirst(regionDefinition);
        }

        leaderboardInfiniteScroll.Init(regionsLinkedList);

        RegionManager.BenchmarkEnd("RegionList.Init");
    }
}
