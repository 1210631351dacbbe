/*
 * Builds a scrollable wardrobe of style shelves grouped by category and scrolls it to a style of
 * interest. UpdateView reads category-to-styles data from StylesAssistant, spawns only the shelves
 * each category still lacks, gives each shelf its slice of StylesPerShelf styles, and appends a
 * single trailing item. Shelves stay in _spawnedCategories between refreshes, so equip and reward
 * events only re-fill them. Disabling, or a collection-data change, destroys them and starts over.
 * After enabling, scrolling waits for the end of the frame, then targets a newly unlocked style,
 * or the equipped one when configured or during the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using SharedCore;
using SharedCore.Core;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class CollectionClaudeStylesWardrobe : MonoBehaviour
{
    private const string _logPrefix = "[CollectionClaudeStylesWardrobe]";

    [Header("Settings")]
    [Range(1,10)]
    public int StylesPerShelf = 4;

    [Header("Scroll")]
    public ScrollRect ShelvesScroll;
    public Transform ShelvesRoot;

    /// <summary>
    /// When set, GetStyleToScroll targets the equipped style even outside the collection-screen
    /// tutorial.
    /// </summary>
    public bool AutoScrollToCurrentlyEquipedStyle;

    /// <summary>
    /// Maps each category key to its spawned shelves in spawn order; shelf i of a list shows the
    /// styles from index i*StylesPerShelf onward. Entries persist across refreshes and are cleared
    /// only by DeleteContent.
    /// </summary>
    private Dictionary<string, List<CollectionClaudeStylesShelf>> _spawnedCategories = new Dictionary<string, List<CollectionClaudeStylesShelf>>();
    private Coroutine _stylesSpawnRoutine;

    [Header("Prefabs")]
    public AssetByGuidBundleReference ShelfPrefab;
    public AssetByGuidBundleReference ShelfWithTitlePrefab;
    public AssetByGuidBundleReference ShelfLastItemPrefab;
    public StyleDefinition DefaultStyleDefinition;
    private GameObject _spawnedLastShelfItem;

    /// <summary>
    /// Latest category-to-styles map from StylesAssistant. It is null until UpdateStylesCollection
    /// first runs.
    /// </summary>
    private Dictionary<string, List<Style>> _displayedStyles;
    private IEnumerator _scrollToCurrentShelfCoroutine;
    public GameObject ScrollToObject;

    /// <summary>
    /// This listener lives for the component's whole lifetime, unlike the equip and reward
    /// listeners, which follow enable and disable.
    /// </summary>
    protected void Awake()
    {
        Messenger.AddListener("MessengerEvents.StylesAssistant.OnCollectionDataChanged",RefreshAndRebuildAllShelves);
    }

    protected void OnDestroy()
    {
        Messenger.RemoveListener("MessengerEvents.StylesAssistant.OnCollectionDataChanged", RefreshAndRebuildAllShelves);
    }

    private void OnEnable()
    {
        Messenger.AddListener("NewStyleEquipped", OnNewStyleEquipped);
        Messenger.AddListener("NewStyleRewarded", OnNewStyleRewarded);

        // OnDisable deleted all shelves, so enabling always rebuilds them from a freshly fetched
        // style map.
        UpdateStylesCollection();
        UpdateView();
        _scrollToCurrentShelfCoroutine = ScrollToShelf();
        StartCoroutine(_scrollToCurrentShelfCoroutine);
    }

    private IEnumerator ScrollToShelf()
    {
        // Waits until the end of the frame so the shelves spawned in OnEnable have been laid out
        // before their positions are used for scrolling.
        yield return new WaitForEndOfFrame();
        ScrollToDesiredStyle();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("NewStyleEquipped", OnNewStyleEquipped);
        Messenger.RemoveListener("NewStyleRewarded", OnNewStyleRewarded);
        // Deleting content here is what makes the next OnEnable spawn a full new set of shelves.
        DeleteContent();
        if (_scrollToCurrentShelfCoroutine != null)
        {
            StopCoroutine(_scrollToCurrentShelfCoroutine);
            _scrollToCurrentShelfCoroutine = null;
        }
    }

    /// <summary>
    /// Resets both references so the next UpdateView spawns the shelves and the trailing item again
    /// rather than reusing destroyed ones.
    /// </summary>
    private void DeleteContent()
    {
        _spawnedCategories.Clear();
        _spawnedLastShelfItem = null;
        ShelvesRoot.KillChildren();
    }

    private void OnNewStyleEquipped()
    {
        RefreshAllShelves();
    }

    private void OnNewStyleRewarded()
    {
        RefreshAllShelves();
    }

    /// <summary>
    /// Keeps the shelves already spawned and only re-fills them, spawning extra shelves if a
    /// category grew.
    /// </summary>
    private void RefreshAllShelves()
    {
        UpdateStylesCollection();
        UpdateView();
    }

    /// <summary>
    /// Order matters here: content is deleted before the refresh, so UpdateView finds no spawned
    /// shelves and creates every one anew.
    /// </summary>
    private void RefreshAndRebuildAllShelves()
    {
        _displayedStyles.Clear();
        DeleteContent();
        RefreshAllShelves();
    }

    private void UpdateStylesCollection()
    {
        _displayedStyles = MonoService<StylesAssistant>.Instance.GetSortedStylesBySortedCategory();
    }

    private void UpdateView()
    {
        if (_displayedStyles == null)
        {
            Log.Error(_logPrefix, "_styles is null, can't display claude collections shelf");
            return;
        }

        foreach (KeyValuePair<string, List<Style>> pair in _displayedStyles)
        {
            if (pair.Value == null)
            {
                Log.Error(_logPrefix, pair.Key + " category has null list of styles. this style category won't be displayed in the bookshelf");
                continue;
            }

            // The inspector range keeps this at 1 or more. A value of 0 set from code skips the
            // category rather than being used as the divisor below.
            if (StylesPerShelf == 0)
            {
                Log.Message(_logPrefix, string.Format("Category {0} skipped as StylesPerShelf set to 0 items per shelf", pair.Key));
                continue;
            }

            string currentKey=pair.Key;

            if (!_spawnedCategories.ContainsKey(currentKey) || _spawnedCategories[currentKey] == null)
            {
                _spawnedCategories[currentKey] = new List<CollectionClaudeStylesShelf>();
            }

            StyleDefinitionCategory currentCategory = new StyleDefinitionCategory(pair.Key,pair.Value);

            // Computes the shelves needed minus the shelves already spawned for this key. Example:
            // 10 styles at 4 per shelf need ceil(2.5) = 3; with 2 already spawned, one more is
            // created. A shrinking category gives zero or a negative number, so nothing is spawned
            // and no shelf is removed.
            int numberOfShelvesRequired = Mathf.CeilToInt(pair.Value.Count/ (float)StylesPerShelf);
            numberOfShelvesRequired -= _spawnedCategories[currentKey].Count;
            
            // Both prefabs are loaded once per category, before the spawn loop runs.
            GameObject shelfWithTitlePrefabGameObject=ContentAssistant.main.LoadResource<GameObject>(ShelfWithTitlePrefab);
            GameObject shelfPrefabGameObject=ContentAssistant.main.LoadResource<GameObject>(ShelfPrefab);
            
            for (int j=0;j<numberOfShelvesRequired;j++)
            {
                // j counts the shelves created in this call, so the titled prefab goes to the
                // first new shelf of this pass and plain shelves go to the rest. New shelves are
                // parented under ShelvesRoot.
                GameObject shelfGO = Instantiate(j==0?shelfWithTitlePrefabGameObject:shelfPrefabGameObject, ShelvesRoot);
                if (!shelfGO)
                {
                    Log.Error(_logPrefix,"Can't spawn ShelfWithTitlePrefab");
                    continue;
                }
                CollectionClaudeStylesShelf shelfComponent = shelfGO.GetComponent<CollectionClaudeStylesShelf>();
                // Only shelves that carry the component are tracked; any others stay in the
                // hierarchy but never receive styles.
                if (shelfComponent)
                {
                    _spawnedCategories[currentKey].Add(shelfComponent);
                }
                else
                {
                    Log.Error(_logPrefix, "Can't get CollectionClaudeStylesShelf component from spawned shelf");
                }
            }

            List<CollectionClaudeStylesShelf> currentCategoryShelf = _spawnedCategories[currentKey];
            for (int i=0;i< currentCategoryShelf.Count;i++)
            {
                // Shelf i receives up to StylesPerShelf styles starting at i*StylesPerShelf. With
                // 10 styles at 4 per shelf, shelf 2 gets styles 8 and 9. A shelf past the end of
                // the list gets an empty slice and shows only empty spots.
                List<Style> wardrobeStyles = pair.Value.Skip(i * StylesPerShelf).Take(StylesPerShelf).ToList();

                CollectionClaudeStylesShelf item = currentCategoryShelf[i];
                if (item)
                {
                    // Every shelf gets the same category object, so titled shelves show totals for
                    // the whole category.
                    item.SetStyleCategory(wardrobeStyles,currentCategory);
                }
                else
                {
                    Log.Error(_logPrefix,"Can't get CollectionClaudeStylesShelf component from spawned shelf");
                }
            }
            // The logged count is the number of shelves spawned in this call, not the category's
            // total.
            Log.Message(_logPrefix,string.Format("UpdateView. Shelves needed {0} for category {1}", numberOfShelvesRequired,pair.Key));
        }

        if (ShelfLastItemPrefab != null && ShelfLastItemPrefab.IsValid())
        {
            // The trailing item is spawned once and kept until DeleteContent clears the reference.
            if (!_spawnedLastShelfItem)
            {
                _spawnedLastShelfItem = ContentAssistant.main.LoadFromBundleRectTranformSync(ShelfLastItemPrefab, ShelvesRoot);
                if (!_spawnedLastShelfItem)
                {
                    Log.Error(_logPrefix, "Can't spawn ShelfLastItemPrefab");
                }
            }
        }
        else
        {
            Log.Error(_logPrefix, "Please assign ShelfLastItemPrefab in inspector");
        }

        // The coroutine is hosted on the StylesAssistant component, so disabling this wardrobe
        // does not stop it.
        _stylesSpawnRoutine = MonoService<StylesAssistant>.Instance.StartCoroutine(SpawnStyles());
    }

    private IEnumerator SpawnStyles()
    {
        yield return null;
    }

    /// <summary>
    /// Finds a spot: the given style's spot, or the one GetStyleToScroll picks when no style is
    /// given or the style is on no shelf. It scrolls there unless doScroll is false and returns
    /// that spot. When nothing matches, it scrolls to the top and returns null.
    /// </summary>
    [Button]
    public GameObject ScrollToDesiredStyle(bool doScroll=true, string targetStyleID=null)
    {
        RectTransform targetObjectToScrollTo=null;
        ScrollToObject = null;

        if (!string.IsNullOrEmpty(targetStyleID))
        {
           GameObject desiredStyleSpot= GetSpotWithStyle(targetStyleID);
            if (desiredStyleSpot == null)
            {
                Debug.LogError("Can't find spot with style " + targetStyleID);
                targetObjectToScrollTo = GetStyleToScroll();
            }
            else
            {
                targetObjectToScrollTo = desiredStyleSpot.transform as RectTransform;            
            }
        }
        else
        {
            targetObjectToScrollTo = GetStyleToScroll();            
        }

        if (!targetObjectToScrollTo)
        {
            ShelvesScroll.ScrollToTop();
            Log.Warning("Can't find shelf to scroll to");
            return null;
        }

        if (doScroll)
        {
            ShelvesScroll.ScrollToTop(targetObjectToScrollTo);
        }
        Log.Message(_logPrefix, " Scrolling to style with name: " + targetObjectToScrollTo.name);
        return targetObjectToScrollTo.gameObject;
    }

    /// <summary>
    /// Picks the spot to scroll to. Newly unlocked styles take priority and clear any
    /// equipped-style target. The equipped style is a target only when
    /// AutoScrollToCurrentlyEquipedStyle is set or the collection-screen tutorial is active or
    /// pending. Shelves are walked category by category in dictionary order, and the first shelf
    /// holding any new style wins. Example: new styles with priorities 1 and 5, where only the
    /// priority-5 style sits on an earlier shelf, yield the priority-5 style.
    /// </summary>
    private RectTransform GetStyleToScroll()
    {
        bool autoScrollToEquipedStyle = AutoScrollToCurrentlyEquipedStyle || CollectionsScreenTutorial.IsActive() || CollectionsScreenTutorial.IsNeedToShowCollectionScreenTutorial();
        string targetStyleId=autoScrollToEquipedStyle ? MonoService<StylesAssistant>.Instance.GetCurrentStyleId() : string.Empty;

        List<string> unlockStylesIds = MonoService<StylesAssistant>.Instance.GetNewStylesUnlockedIds();

        List<Style> unlockedStyles = null;
        if (unlockStylesIds.Count > 0)
        {
            unlockedStyles = new List<Style>();

            foreach (string id in unlockStylesIds)
            {
                unlockedStyles.Add(MonoService<StylesAssistant>.Instance.GetStyleById(id));
            }
            // Sorts in ascending SortPriority, so within a shelf the new style with the lowest
            // priority is checked first.
            unlockedStyles.Sort((a, b) => a.SortPriority < b.SortPriority ? -1 : 1);
            targetStyleId = string.Empty;
        }

        foreach (KeyValuePair<string,List<CollectionClaudeStylesShelf>> key in _spawnedCategories)
        {
            List<CollectionClaudeStylesShelf> currentKeyList = key.Value;

            if(currentKeyList==null)
            {
                Log.Error(_logPrefix,"Null category has been found");
                continue;
            }

            for (int i=0;i< currentKeyList.Count;i++)
            {
                CollectionClaudeStylesShelf shelf = currentKeyList[i];
                if (shelf)
                {
                    bool found = false;
                    if (unlockedStyles != null)
                    {
                        foreach (Style style in unlockedStyles)
                        {
                            if (shelf.ContainsStyle(style.Id))
                            {
                                targetStyleId = style.Id;
                                found = true;
                                break;
                            }
                        }
                    }

                    // With no new styles and no equipped target, targetStyleId stays empty, every
                    // shelf is passed over, and the result is null.
                    if (found || (!string.IsNullOrEmpty(targetStyleId) && shelf.ContainsStyle(targetStyleId)))
                    {
                        GameObject item = GetSpotWithStyle(targetStyleId);
                        RectTransform target = item ? item.transform as RectTransform : null;
                        return target;
                    }
                }
                else
                {
                    Log.Error(_logPrefix, "Null shelf has been found in category: "+key.Key);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Searches the shelves in the same order as GetStyleToScroll and returns the first spot
    /// holding the style, or null.
    /// </summary>
    public GameObject GetSpotWithStyle(string styleId)
    {
        foreach (KeyValuePair<string, List<CollectionClaudeStylesShelf>> key in _spawnedCategories)
        {
            List<CollectionClaudeStylesShelf> currentKeyList = key.Value;

            if (currentKeyList == null)
            {
                Log.Error(_logPrefix, "Null category has been found");
                continue;
            }

            for (int i = 0; i < currentKeyList.Count; i++)
            {
                CollectionClaudeStylesShelf shelf = currentKeyList[i];
                if (shelf)
                {
                    GameObject stylePosition = shelf.GetSpotWithStyle(styleId);
                    if (stylePosition)
                    {
                        return stylePosition;
                    }
                }
            }
        }
        return null;
    }

    private void ClampScrollPosition()
    {
        if (!ShelvesScroll)
        {
            Log.Error(_logPrefix,"Please assign ShelvesScroll in inspector");
            return;
        }
        ShelvesScroll.verticalNormalizedPosition = Mathf.Clamp(ShelvesScroll.verticalNormalizedPosition, 0, 1);
    }
}
