/*
 * Builds and runs the match board for a level. It waits for dynamic content, creates one slot
 * object per configured slot with its layered blocks and chip, then draws border art around the
 * occupied area and loads a gameplay background image. Other code reaches the single static
 * instance, set in Awake, to spawn chips and powerups into slots, crush blocks and neighbouring
 * chips, and show pooled "+count" popups. The background id in currentBackgroundId controls both
 * repeat loading and unloading, and the texture kept in backG can also feed a slot material. Level
 * start and end code updates saved counters and analytics, and runs level-end tasks by priority.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SharedCore;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;
using Debug = UnityEngine.Debug;
using Berry.Utils;
using Sirenix.OdinInspector;
using TMPro;
using System.Diagnostics;

public class FieldAssistant : MonoBehaviour
{
   
    /// <summary>
    /// Static handle assigned in Awake. If more than one instance wakes, the last one overwrites
    /// it. ShowMatchCount also routes its calls through this handle.
    /// </summary>
    public static FieldAssistant main;
    
    /// <summary>
    /// Border sprite prefabs placed by DrawFieldBackground. The numbered variants are the rotated
    /// pieces used for the other sides and corners.
    /// </summary>
    public GameObject cornerInner;
    public GameObject cornerInner90;
    public GameObject cornerInner180;
    public GameObject cornerInner270;
    public GameObject cornerOuter;
    public GameObject cornerOuter90;
    public GameObject cornerOuter180;
    public GameObject cornerOuter270;
    public GameObject cornerOuterBottomLeft;
    public GameObject cornerOuterBottomLeft90;
    public GameObject cornerOuterBottomLeft180;
    public GameObject cornerOuterBottomLeft270;
    public GameObject cornerOuterTopLeft;
    public GameObject cornerOuterTopLeft90;
    public GameObject cornerOuterTopLeft180;
    public GameObject cornerOuterTopLeft270;
    public GameObject cornerOuterTopRight;
    public GameObject cornerOuterTopRight90;
    public GameObject cornerOuterTopRight180;
    public GameObject cornerOuterTopRight270;
    public GameObject edge;
    public GameObject edge90;
    public GameObject edge180;
    public GameObject edge270;
    public GameObject square;

    /// <summary>
    /// Category names passed to ContentAssistant.LoadResourceCategories at the start of
    /// CreateField, before any prefab is fetched there.
    /// </summary>
    public string[] GameBoardResourceCategories;
    /// <summary>
    /// Tasks run by DoLevelEndBehaviours in ascending Priority order. A null list makes that
    /// routine end at once.
    /// </summary>
    [SerializeField] public List<ILevelEndTask> LevelEndDialogTasks;
    [Space]
    public string backgroundResourcesPath;
    /// <summary>
    /// UI image that receives the level background sprite. UnloadBackground clears its sprite.
    /// </summary>
    public Image backgroundImage;
    [HideInInspector]
    public Field field;
    /// <summary>
    /// Id of the background now shown, or -1 when none is shown. IsBackgroundLoaded tests against
    /// -1, and CreateField polls it until a load records an id.
    /// </summary>
    private int currentBackgroundId = -1;
    
    /// <summary>
    /// Broadcast by LoadBackgroundAsync just before it checks jpegBytesAsset for preloaded bytes.
    /// </summary>
    public const string RequestGameplayBackground = "FieldAssistant.RequestGameplayBackground";

    /// <summary>
    /// Preloaded background bytes set by SetPreloadedBackdrop. LoadBackgroundAsync decodes them
    /// once and then resets this field to null.
    /// </summary>
    TextAsset jpegBytesAsset;

    /// <summary>
    /// Reused by the region overload of LoadBackgroundAsync to log the region lookup time first and
    /// the texture decode time second.
    /// </summary>
    Stopwatch backLoadTimer;
    /// <summary>
    /// Last decoded background texture. SetupFakeTransBoard binds it to the slot material, and
    /// UnloadBackground drops it.
    /// </summary>
    Texture2D backG;

    /// <summary>
    /// Publishes this component through main when Unity wakes it.
    /// </summary>
    void Awake()
    {
        Log.Message("AWAKE FROM THE DEEP!  "+this.GetType()+"  "+this.name);

        main = this;
    }
    
    /// <summary>
    /// Finishes level start once the loading dialog is gone. It runs the camera transition, starts
    /// the session and registers analytics. Then it deducts one unit for each pre-game boost in the
    /// bag and saves the data locally.
    /// </summary>
    public IEnumerator ContinueLevelLoadingAfterLoadingScreen()
    {
        yield return null;

        var loadingScreen = UIAssistant.Instance.GetDialogPanelWithName("Loading");

        // If no "Loading" panel is found, the condition is false at once and the routine goes on
        // without waiting.
        yield return new WaitWhile(() => loadingScreen != null && loadingScreen.gameObject.activeInHierarchy);
        // Yields on the whole transition coroutine, so the field is fully shown before the session
        // starts.
        yield return StartCoroutine(GameCamera.main.ShowFieldWithTransitionRoutine());
        
        SessionAssistant.main.StartGameRoutine();

        RegisterLevelStartDataAnalytics();

        // Each bag entry deducts one item, so a name listed twice is deducted twice.
        foreach (string itemName in PreGameBoostButton.bag)
        {
            MonoSingleton<ApiManager>.Instance.DecreaseItemQuantity(itemName, 1);
        }

        // A single local save covers all the deductions above.
        MonoSingleton<ApiManager>.Instance.SaveLocal();
    }

#region AUDIO

    /// <summary>
    /// On the main path, music is faded and stopped. In every case, the map SFX group is removed
    /// and the gameplay SFX group is added.
    /// </summary>
    public void LevelStartSetAudio(bool isMainPath)
    {
        if (isMainPath)
        {
            AudioAssistant.FadeMusicInOut(0, 1f);
            AudioAssistant.main.StopMusic();
        }

        AudioAssistant.main.SubtractAudioSFXgroup(AudioAssistant.AudioGroup.map);
        AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.gameplay);
    }

#endregion

#region DataAnalytics

    /// <summary>
    /// Registers a Start and an End level monitor for the main level profile, both at level start,
    /// with the quest type fixed to None. It also registers one consumption monitor per pre-game
    /// boost in the bag.
    /// </summary>
    private void RegisterLevelStartDataAnalytics()
    {
        var questType = LevelEventMonitor.LevelEventQuestType.None;
        var args = LevelEventMonitor.LevelEventArgs.Create(CharmKingEventMonitor.EventActionType.Start, questType, LevelProfile.Main);

        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<LevelEventMonitor>(args);
        // One life is consumed between the Start and End registrations.
        MonoSingleton<ApiManager>.Instance.ConsumeLife();

        var endArgs = LevelEventMonitor.LevelEventArgs.Create(CharmKingEventMonitor.EventActionType.End, questType, LevelProfile.Main);
        MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<LevelEventMonitor>(endArgs);

        // Called from ContinueLevelLoadingAfterLoadingScreen before its deduction loop, so these
        // monitors are registered for the same bag before any item is deducted.
        for (int i = 0; i < PreGameBoostButton.bag.Count; i++)
        {
            Boost.RegisterPGBConsumedAnalyticsMonitor(PreGameBoostButton.bag[i]);
        }
    }

#endregion
    
    /// <summary>
    /// Increments the saved games-played count and records the main profile's level id and version
    /// as the last level played. It then reports the play to the API, keyed by that level id and
    /// the stored last event type, which this method leaves unchanged.
    /// </summary>
    public void SetGamesPlayedContextAndVariables(bool isMainPath)
    {
        MonoSingleton<ApiManager>.Instance.UserData.GamesPlayed++;

        // Last Level Played Data
        MonoSingleton<ApiManager>.Instance.UserData.LastLevelPlayedId = LevelProfile.Main.level;
        MonoSingleton<ApiManager>.Instance.UserData.LastLevelPlayedVersion = LevelProfile.Main.Version;

        MonoSingleton<ApiManager>.Instance.IncrementGamesPlayedCount(
            MonoSingleton<ApiManager>.Instance.UserData.LastLevelPlayedId,
            MonoSingleton<ApiManager>.Instance.UserData.LastLevelPlayedEventType);

        Level.LastLevelTappedWasMainPath = isMainPath;
    }

    /// <summary>
    /// Updates per-player context counters for a play of levelId: total games, last level played
    /// and a UTC timestamp. The counter for games at the highest level grows only when the API's
    /// current level equals the main profile's level.
    /// </summary>
    public void SetContextGamesPlayedValues(int levelId)
    {
        // Context Data
        SyleRex.TG.TGTraits.GameActivity.TotalGamesPlayed = SyleRex.TG.TGTraits.GameActivity.TotalGamesPlayed + 1;
        MonoSingleton<ApiManager>.Instance.UserData.Context.TotalGamesPlayed_Player += 1;
        MonoSingleton<ApiManager>.Instance.UserData.Context.LastLevelPlayed_Player = levelId;
        MonoSingleton<ApiManager>.Instance.UserData.Context.LastLevelPlayedTimestamp = DateTime.UtcNow;

        // Example: with CurrentLevel 40 and the main profile at level 40, the play counts toward
        // GamesAtHighestLevel_Player. Replaying level 12 at that point does not.
        if (MonoSingleton<ApiManager>.Instance.CurrentLevel == LevelProfile.Main.level)
        {
            MonoSingleton<ApiManager>.Instance.UserData.Context.GamesAtHighestLevel_Player += 1;
        }

        // The merge and the save come after all the increments above, so they act on the updated
        // counters.
        MonoSingleton<ApiManager>.Instance.UserData.IncrementGamesPlayed();
        MonoSingleton<ApiManager>.Instance.UserData.MergeAllDeviceContextValues();
        MonoSingleton<ApiManager>.Instance.SaveLocal();
    }

    /// <summary>
    /// Overridable wrappers around ContentAssistant that the spawn methods in this class use to
    /// produce prefab instances.
    /// </summary>
    protected virtual GameObject GetItem(string key)
    {
        return ContentAssistant.main.GetItem(key);
    }

    protected virtual GameObject GetItem(string key, Vector3 position)
    {
        return ContentAssistant.main.GetItem(key, position);
    }

    /// <summary>
    /// Builds the board as a coroutine. It waits for DynamicFieldLoadHelper, loads resource
    /// categories, removes any previous board and starts the background load alongside. Then, for
    /// each slot setting, it creates the slot with its middle, bottom and top blocks and its chip,
    /// yielding once per slot. Afterwards it initialises slots, draws the border, reshades gravity,
    /// creates booster buttons, and finally waits for the background.
    /// </summary>
    public IEnumerator CreateField()
    {
        while (!DynamicFieldLoadHelper.Loaded)
        {
            yield return null;
        }
        
        ContentAssistant.main.LoadResourceCategories(GameBoardResourceCategories);
        // RemoveField resets currentBackgroundId to -1 when a background was loaded. The
        // LoadBackgroundAsync started next therefore does not treat the new level's background as
        // a repeat.
        RemoveField();

        // Not awaited here. The loop at the end of this method waits for it by polling
        // IsBackgroundLoaded.
        StartCoroutine(LoadBackgroundAsync()); 

        field = new Field(LevelProfile.Main.GetClone());

        // A new root object parents every slot. RemoveField destroys this root to drop the whole
        // board at once.
        Slot.folder = new GameObject().transform;
        Slot.folder.name = "Slots";

        // The static slot registry is emptied before the new slots are registered with SetSlot
        // below.
        Slot.ClearAllSlots();
        
        // Static carpet state is reset on every build. If several slot settings are flagged as the
        // target, the last one in iteration order wins.
        MagicCarpet.InitialTarget = null;
        MagicCarpet.NonLandingSlots.Clear();
        
        // Half of this span centres the board on the origin. Example: width 9, height 9 and
        // slot_offset 0.7 give a span of (5.6, 5.6). Slot (0,0) then lands at (-2.8, -2.8) and
        // slot (8,8) at (2.8, 2.8).
        var fieldDimensions = new Vector3(field.width - 1, field.height - 1, 0) * ProjectParameters.main.slot_offset;
        foreach (var settings in field.slots.Values)
        {
            // Yields before each slot, so board creation is spread over frames, one slot per
            // frame.
            yield return 0;
            var position = new Vector3(settings.position.x, settings.position.y, 0) *
                           ProjectParameters.main.slot_offset - fieldDimensions / 2f;
            var slotObject = GetItem("SlotEmpty", position);
            slotObject.name = "Slot_" + settings.position.x + "x" + settings.position.y;
            slotObject.transform.parent = Slot.folder;

            var slot = slotObject.GetComponent<Slot>();

            // Registering the slot by its coord lets later Slot.GetSlot lookups, including those
            // in DrawFieldBackground, find it.
            slot.coord = settings.position;
            Slot.SetSlot(slot.coord, slot);

            if (settings.magic_carpet_target)
            {
                MagicCarpet.InitialTarget = slot;
            }

            if (settings.magic_carpet_non_landing)
            {
                MagicCarpet.NonLandingSlots.Add(slot);
            }

            // Generator slots get a SlotGenerator component added at runtime.
            if (settings.generator)
            {
                slot.gameObject.AddComponent<SlotGenerator>();
            }

            // Middle block layer. The prefab is parented at the slot centre, linked both ways with
            // the slot, given its type-specific settings, and initialised last.
            if (settings.block_type != string.Empty)
            {
                var block = GetItem(settings.block_type);
                block.transform.SetParent(slot.transform);
                block.transform.localPosition = Vector3.zero;
                block.name = settings.block_type + "_" + settings.position.x + "x" + settings.position.y;
                var blockInstance = block.GetComponent<IBlock>();

                slot.block = blockInstance;
                blockInstance.slot = slot;

                // All type-specific fields below are set before Initialize runs at the end of this
                // block.
                blockInstance.Level = settings.block_level;
                blockInstance.BlockName = settings.block_type;
                if (blockInstance is FlowerBed && settings.bee)
                {
                    (blockInstance as FlowerBed).isHaveBee = true;
                }

                if (blockInstance is Mirror)
                {
                    (blockInstance as Mirror).targetChipId = settings.mirror_color_id;
                    (blockInstance as Mirror).activationOrder = settings.mirror_activation_order;   
                }

                if (blockInstance is SEGF)
                {
                    // 0 picks at random, 1 forces a target and 2 forces a non-target; any other
                    // value leaves isTarget unset here. Next(100) returns 0 to 99, so only 51 to
                    // 99 give a target, which is 49 chances in 100.
                    switch (settings.segfInitialCondition) {
                    case 0:
                        (blockInstance as SEGF).isTarget = (SessionAssistant.rnd.Next(100) > 50);
                        break;
                    
                    case 1:
                        (blockInstance as SEGF).isTarget = true;
                        break;
                    
                    case 2:
                        (blockInstance as SEGF).isTarget = false;
                        break;
                    }
                }

                if (blockInstance is Multiplier)
                {
                    (blockInstance as Multiplier).wallCode = settings.multiplier_wall_code;   
                }

                blockInstance.Initialize();
            }

            // Bottom and top layers take no type-specific settings. They are only parented, linked
            // to the slot and initialised.
            if (settings.block_bottom_type != string.Empty)
            {
                var blockBottom = GetItem(settings.block_bottom_type);
                blockBottom.transform.SetParent(slot.transform);
                blockBottom.transform.localPosition = Vector3.zero;
                blockBottom.name = settings.block_bottom_type + "_" + settings.position.x + "x" + settings.position.y;
                var blockBottomInstance = blockBottom.GetComponent<IBlock>();

                slot.blockBottom = blockBottomInstance;
                blockBottomInstance.slot = slot;

                blockBottomInstance.Initialize();
            }

            if (settings.block_top_type != string.Empty)
            {
                var blockTop = GetItem(settings.block_top_type);
                blockTop.transform.SetParent(slot.transform);
                blockTop.transform.localPosition = Vector3.zero;
                blockTop.name = settings.block_top_type + "_" + settings.position.x + "x" + settings.position.y;
                var blockTopInstance = blockTop.GetComponent<IBlock>();
                
                slot.blockTop = blockTopInstance;
                blockTopInstance.slot = slot;
                
                blockTopInstance.Initialize();
            }


            // A regular chip is placed only when the slot has no middle block or that block can
            // hold a chip, and only if a chip info with exactly this name exists.
            if (!string.IsNullOrEmpty(settings.chip))
            {
                if (slot.block == null || slot.block.CanItContainChip())
                {
                    var chipInfo =
                        SessionAssistant.main.chipInfos.Find(x => x.name == settings.chip);
                    if (chipInfo != null)
                    {
                        // Coloured chip prefabs get the colour type name appended, with color_id
                        // clamped into the colour range. Example: with 6 colours, color_id 9
                        // clamps to 5 and -1 clamps to 0.
                        var prefabName = chipInfo.contentName +
                                         (chipInfo.color
                                             ? Chip.chipTypes[Mathf.Clamp(settings.color_id, 0,
                                                 Chip.colors.Length - 1)]
                                             : string.Empty);

                        var chipGO = GetItem(prefabName);
                        chipGO.transform.SetParent(slot.transform);
                        chipGO.transform.localPosition = Vector3.zero;
                        chipGO.name = prefabName;

                        slot.chip = chipGO.GetComponent<Chip>();

                        // The enchantment is applied only when the spawned chip has a collectable
                        // part.
                        if (settings.enchanted)
                        {
                            var collectableChip = slot.chip.collectableChip;
                            if (collectableChip)
                            {
                                collectableChip.Enchant(false, true);
                            }
                        }

                        if (settings.bubble)
                        {
                            var simpleChip = chipGO.GetComponent<SimpleChip>();
                            if (simpleChip)
                            {
                                simpleChip.AddBubble();
                            }
                        }

                        // Set only when a chip was spawned. Other slots keep whatever value they
                        // already had.
                        slot.dontShuffleInitial = settings.dontShuffleInitial;
                    }
                }
            }

            // Powerup chips named directly in the settings are spawned here. Equals and StartsWith
            // are called on settings.chip, so it must not be null at this point.
            if (settings.chip.Equals("CRBColorBomb"))
            {
                if (slot.block == null || slot.block.CanItContainChip())
                {
                    var powerup = "CRBColorBomb";
                    var chipGO = GetItem(powerup);
                    chipGO.transform.SetParent(slot.transform);
                    chipGO.transform.localPosition = Vector3.zero;
                    chipGO.name = powerup;

                    slot.chip = chipGO.GetComponent<Chip>();
                    slot.dontShuffleInitial = settings.dontShuffleInitial;
                    // SpawnRoutine runs as a coroutine on this component, and the build loop does
                    // not wait for it.
                    StartCoroutine(chipGO.GetComponent<CRBChip>().SpawnRoutine());
                }
            }

            // Any chip name starting with CRBLineClear uses the one CRBLineClear prefab. The
            // name's last letter then sets the direction.
            if (settings.chip.StartsWith("CRBLineClear"))
            {
                if (slot.block == null || slot.block.CanItContainChip())
                {
                    var powerup = "CRBLineClear";
                    GameObject chipGO = ContentAssistant.main.GetItem(powerup);
                    chipGO.transform.SetParent(slot.transform);
                    chipGO.transform.localPosition = Vector3.zero;
                    chipGO.name = powerup;

                    slot.chip = chipGO.GetComponent<Chip>();
                    slot.dontShuffleInitial = settings.dontShuffleInitial;

                    var lineClear = chipGO.GetComponent<CRBLineClear>();

                    // A name ending in H gives horizontal and one ending in V gives vertical. With
                    // any other ending, SetDirection is not called.
                    if (settings.chip.EndsWith("H"))
                        lineClear.SetDirection(global::CRBLineClear.Direction.Horizontal);
                    else if (settings.chip.EndsWith("V"))
                        lineClear.SetDirection(global::CRBLineClear.Direction.Vertical);
                    StartCoroutine(chipGO.GetComponent<CRBChip>().SpawnRoutine());
                }
            }

            if (settings.chip.StartsWith("CRBEnchantmentPotion"))
            {
                if (slot.block == null || slot.block.CanItContainChip())
                {
                    var powerup = "CRBEnchantmentPotion";
                    GameObject chipGO = GetItem(powerup);
                    chipGO.transform.SetParent(slot.transform);
                    chipGO.transform.localPosition = Vector3.zero;
                    chipGO.name = powerup;
                        
                    slot.chip = chipGO.GetComponent<Chip>();
                    slot.dontShuffleInitial = settings.dontShuffleInitial;
                    StartCoroutine(chipGO.GetComponent<CRBChip>().SpawnRoutine());
                }
            }

            // Broadcast after the slot has all its blocks and its chip, so handlers see the slot's
            // final contents.
            SharedCore.Messenger.Broadcast("SlotGenerator.DecorateSlotRequest", slot);
        }

        // Called only after the loop has registered every slot.
        Slot.Initialize();
        
        // Border drawing reads each slot's eight neighbours, so it runs after all slots exist.
        DrawFieldBackground();
        SlotGravity.Reshading();

        yield return null;
        SUBoosterButton.Generate(Slot.folder);

        // Waits until the background coroutine started above records its id in
        // currentBackgroundId.
        while (!IsBackgroundLoaded())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Unloads the background and destroys the slot root together with every slot and its children.
    /// When there is no board, only the background unload runs.
    /// </summary>
    public void RemoveField()
    {
        UnloadBackground();
        if (Slot.folder)
        {
            Destroy(Slot.folder.gameObject);
        }
    }
    

    /// <summary>
    /// Stores bytes that the next LoadBackgroundAsync decodes in place of the region's asset.
    /// </summary>
    public void SetPreloadedBackdrop(TextAsset jpgByt)
    {
        jpegBytesAsset = jpgByt;
    }

    /// <summary>
    /// Loads the background for LevelProfile.Main.backgroundID unless it is already showing.
    /// Preloaded bytes are used first; otherwise the region overload is awaited. The id is recorded
    /// only at the end, and that is what IsBackgroundLoaded and CreateField wait for.
    /// </summary>
    public IEnumerator LoadBackgroundAsync()
    {
        int backgroundId = LevelProfile.Main.backgroundID;

        // With the same id, the current sprite stays and nothing is reloaded. UnloadBackground
        // resets the id to -1 to force a reload.
        if (currentBackgroundId == backgroundId)
        {
            yield break;
        }

        string backgroundName = string.Empty;
        SharedCore.Messenger.Broadcast(RequestGameplayBackground);
        if(jpegBytesAsset!=null)
        {
            // A 1x1 placeholder. LoadImage replaces it with the decoded image at its real size.
            Texture2D backTex = new Texture2D(1, 1, TextureFormat.RGB24, false);

            backTex.name = backgroundName;
            if (backTex.name == string.Empty)
                backTex.name = "load bg async tex";
            backTex.LoadImage(jpegBytesAsset.bytes);

            SetImageWithTexture(backgroundImage, backTex);
            backG = backTex;
            // Cleared so the same preloaded bytes are used only once.
            jpegBytesAsset = null;
        } else {
            yield return StartCoroutine(LoadBackgroundAsync(backgroundImage, backgroundName));
        }
        currentBackgroundId = backgroundId;
    }

    /// <summary>
    /// Picks a region: the current one, else the one mapped to the API's current level, else region
    /// 1. It takes that region's gameplay background bytes from the asset bundle, decodes them into
    /// a new texture, shows it on referenceImage and logs the time of each phase. When fake board
    /// transparency is on, the slot material is set up now and again five seconds later.
    /// </summary>
    public IEnumerator LoadBackgroundAsync(Image referenceImage, string backgroundName)
    {
        backLoadTimer = new Stopwatch();
        backLoadTimer.Start();
        
        // Waits until the RegionManager service exists, because everything below uses its
        // instance.
        yield return new WaitUntil(MonoService<RegionManager>.HasInstance);
        
        
        TextAsset bytesAsset = null;
        var region = MonoService<RegionManager>.Instance.CurrentRegion;

        if(region == null)
        {
            var regionId = MonoService<RegionManager>.Instance.GetRegionIdForLevel(MonoSingleton<ApiManager>.Instance.CurrentLevel);
            // A negative id means no region maps to the level, so region 1 is used instead.
            if (regionId < 0)
            {
                Log.Warning($"[FieldAssistant] Could not load region and region background data for level: {MonoSingleton<ApiManager>.Instance.CurrentLevel}. Loading for region 1 instead");
                regionId = 1;
            }
            region = MonoService<RegionManager>.Instance.GetRegionDefinition(regionId);
        }
        TextAsset regionGameplayBg = region.GetGameplayBackgroundFromAssetBundle();
        if(regionGameplayBg)
        {
            bytesAsset = regionGameplayBg;
        }

        backLoadTimer.Stop();
        Debug.Log("LoadBackgroundAsync time="+backLoadTimer.Elapsed.TotalSeconds);
        
        backLoadTimer = new Stopwatch();
        backLoadTimer.Start();
        
        Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);

        tex.name = backgroundName;
        if (tex.name == string.Empty)
            tex.name = "load bg async tex";
        
        // Without bytes, the 1x1 texture is still assigned, so the image shows a blank sprite and
        // backG is not null.
        if(bytesAsset)
        {
            tex.LoadImage(bytesAsset.bytes);
        }
        else
        {
            Log.Error($"[FieldAssistant] Couldn't get gameplay background asset for region ID: {MonoService<RegionManager>.Instance.CurrentRegion}");
        }

        SetImageWithTexture(referenceImage, tex);
        backG = tex;
        
        backLoadTimer.Stop();
        Debug.Log("LoadBackgroundAsync convert to texture time ="+backLoadTimer.Elapsed.TotalSeconds);

        // One frame passes before the material setup.
        yield return null;
        
        
        if (GraphicsHelper.CheckUseFakeBoardTransparency)
        {
            SetupFakeTransBoard();
            // Repeats the setup after 5 seconds through Invoke by method name. Renaming
            // SetupFakeTransBoard would stop this call without a compile error.
            Invoke("SetupFakeTransBoard",5);
        }
    }

    /// <summary>
    /// Binds backG to the shared slot material as _BackTex and sets _BackScale to twice a camera
    /// size. It stops with a warning if CharmKing.main is missing, the feature is off, the material
    /// or its instance is missing, or there is no background texture.
    /// </summary>
    void SetupFakeTransBoard()
    {
        if (!CharmKing.main)
        {
            Log.Warning("SETUP SetupFakeTransBoard(), but CharmKing.main==null, QUITTING !!");
            return;
        }

        if (!GraphicsHelper.CheckUseFakeBoardTransparency)
        {
            Log.Warning("SETUP SetupFakeTransBoard(), but disabled feature");
            return;
        }

        if (TransMat.Instance != null && TransMat.Instance.SlotMaterial != null)
        {
            if (backG != null)
            {
                TransMat.Instance.SlotMaterial.SetTexture("_BackTex", backG);
                TransMat.Instance.SlotMaterial.SetTexture("_BackTex", backG);
                // This value is used when there is no camera, and any aspect ratio above 0.7 also
                // forces it. Example: a camera size of 6.4 on a 0.46 aspect screen gives
                // _BackScale 12.8, while any aspect above 0.7 gives 11.34.
                float camSize = 5.67f;
                if (GameCamera.cam != null)
                {
                    camSize = GameCamera.cam.orthographicSize;
                }

                if (MultiResolutionManager.main.aspectRatio > .7f)
                {
                    camSize = 5.67f;
                }

                // Repeat wrap makes UVs outside 0 to 1 tile the texture instead of clamping at its
                // border.
                backG.wrapMode = TextureWrapMode.Repeat;

                TransMat.Instance.SlotMaterial.SetFloat("_BackScale", camSize * 2f);

                Log.Message("SETUP FAKE TRANS MATERIAL, camSize=" + camSize + "   tex=" + backG.name + "wid =" +
                            backG.width
                            + "  Hi=" + backG.height + "  clamp=" + backG.wrapMode.ToString());

                TransMat.Instance.SlotMaterial.SetTexture("_BackTex", backG);
                TransMat.Instance.SlotMaterial.SetTexture("_BackTex", backG);

                // After the texture and scale are set, the material is copied and the copy becomes
                // TransMat.Instance.SlotMaterial.
                Material fix = new Material(TransMat.Instance.SlotMaterial);
                TransMat.Instance.SlotMaterial = fix;
            }
            else
            {
                Log.Warning("SETUP SetupFakeTransBoard, but backG missing !!");
            }
        }
        else
        {
            Log.Warning("SETUP SetupFakeTransBoard, but cannot setup Material.");
        }
    }


    /// <summary>
    /// Loads the bytes at "HD/" + backgroundResourcesPath + backgroundName from Resources, decodes
    /// them and shows them. It leaves currentBackgroundId as it is, so IsBackgroundLoaded is not
    /// affected. A missing asset logs an error and leaves the image unchanged.
    /// </summary>
    public void LoadBackgroundSync(Image referenceImage, string backgroundName)
    {
        // Example: with backgroundResourcesPath "Backgrounds/" and the name "bg_01", the path is
        // HD/Backgrounds/bg_01.
        string backgroundPath = "HD/" + backgroundResourcesPath + backgroundName;
        TextAsset bytesAsset = Resources.Load<TextAsset>(backgroundPath);
        
        if (bytesAsset == null)
        {
            Debug.LogError("Can't load image " + backgroundName);

            return;
        }

        Texture2D tex = new Texture2D(1, 1, TextureFormat.RGB24, false);

        tex.name = backgroundName;
        if (tex.name == string.Empty)
            tex.name = "load bg sync tex";
        tex.LoadImage(bytesAsset.bytes);

        SetImageWithTexture(referenceImage, tex);
        backG = tex;
    }


    /// <summary>
    /// Wraps the texture in a full-size sprite pivoted at its bottom-left corner. It then widens
    /// the image's RectTransform by 600 units at both ends of one axis, chosen by comparing the
    /// image's width-to-height ratio with the screen's.
    /// </summary>
    void SetImageWithTexture(Image referenceImage, Texture2D tex)
    {
        referenceImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

        Texture2D imageSpriteTex = referenceImage.sprite.texture;

        float ratioImage = 1f * imageSpriteTex.width / imageSpriteTex.height;
        float ratioScreen = 1f * Screen.width / Screen.height;

        RectTransform bgRect = referenceImage.transform as RectTransform;

        // A wider image grows 600 left and right, otherwise 600 up and down. Example: a 2048x1536
        // image (1.33) on a 1080x1920 screen (0.5625) grows sideways. A 1080x2400 image (0.45) on
        // the same screen grows vertically.
        if (ratioImage > ratioScreen)
        {
            bgRect.offsetMin = new Vector2(-600f, 0f);
            bgRect.offsetMax = new Vector2(600f, 0f);
        }
        else
        {
            bgRect.offsetMin = new Vector2(0f, -600f);
            bgRect.offsetMax = new Vector2(0f, 600f);
        }
    }

    /// <summary>
    /// Does nothing unless a background id is recorded. Otherwise it drops the texture and sprite
    /// references, asks Unity to unload unused assets, and marks no background with -1.
    /// </summary>
    public void UnloadBackground()
    {
        if (!IsBackgroundLoaded())
        {
            return;
        }

        backG = null;
        backgroundImage.sprite = null;
        // UnloadUnusedAssets frees only assets nothing still references, so the references are
        // cleared first.
        Resources.UnloadUnusedAssets();

        currentBackgroundId = -1;
    }

    public bool IsBackgroundLoaded()
    {
        return currentBackgroundId != -1;
    }


    /// <summary>
    /// Spawns a simple chip whose colour comes from colorIds.GetRandomSeeded.
    /// </summary>
    public Chip GetNewSimpleChip(int2 coord, Vector3 position)
    {
        return GetNewSimpleChip(coord, position, field.colorIds.GetRandomSeeded());
    }

    /// <summary>
    /// Same as the simple chip spawn, then a bubble is added to the new chip.
    /// </summary>
    public Chip GetNewSimpleChipWithBubble(int2 coord, Vector3 position)
    {
        var chip = GetNewSimpleChip(coord, position, field.colorIds.GetRandomSeeded());
        chip.simpleChip.AddBubble();
        return chip;
    }
    
    /// <summary>
    /// The single-item spawners below share one pattern. Each fetches the prefab and places it at
    /// position, or at the current chip's position if the slot has a chip, then assigns it to the
    /// slot. The old chip is not destroyed here, and Slot.GetSlot(coord) must return a slot.
    /// </summary>
    public Chip GetSugarChip(int2 coord, Vector3 position)
    {
        GameObject chipGO = GetItem("Sugar");
        chipGO.transform.position = position;
        chipGO.name = "Sugar";
        // Starting from the replaced chip's position keeps the new chip where the old one was
        // drawn.
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Slot.GetSlot(coord).chip = chip;

        return chip;
    }

    /// <summary>
    /// Stone variant of the shared spawn pattern.
    /// </summary>
    public Chip GetNewStone(int2 coord, Vector3 position)
    {
        GameObject chipGO = GetItem("Stone");
        chipGO.transform.position = position;
        chipGO.name = "Stone";
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Slot.GetSlot(coord).chip = chip;

        return chip;
    }

    /// <summary>
    /// id indexes Chip.chipTypes without clamping, so it must be a valid colour index.
    /// </summary>
    public Chip GetNewSimpleChip(int2 coord, Vector3 position, int id)
    {
        GameObject chipGO = GetItem("SimpleChip" + Chip.chipTypes[id]);
        chipGO.transform.position = position;
        chipGO.name = "Chip_" + Chip.chipTypes[id];
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Slot.GetSlot(coord).chip = chip;

        return chip;
    }

    /// <summary>
    /// Same as GetNewSimpleChip but with the CrossBomb prefab family. id is not clamped here
    /// either.
    /// </summary>
    public Chip GetNewCrossBomb(int2 coord, Vector3 position, int id)
    {
        GameObject chipGO = GetItem("CrossBomb" + Chip.chipTypes[id]);
        chipGO.transform.position = position;
        chipGO.name = "CrossBomb_" + Chip.chipTypes[id];
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Slot.GetSlot(coord).chip = chip;

        return chip;
    }

    /// <summary>
    /// Looks up the chip info by powerup name and returns null when none matches. It spawns the
    /// prefab with a colour from solution.id clamped into range. Unlike the other spawners it
    /// leaves slot.chip as it is: it hands the solution and coord to the Enchanter component, then
    /// calls SelfDestroy on it before returning the chip.
    /// </summary>
    public Chip GetNewEnchanter(int2 coord, string powerup, Vector3 position, Solution solution)
    {
        int id = solution.id;
        var chipInfo = SessionAssistant.main.chipInfos.Find(pu => pu.name == powerup);
        if (chipInfo == null)
            return null;
        // Example with 6 colours: solution.id 7 clamps to 5.
        id = Mathf.Clamp(id, 0, Chip.colors.Length - 1);
        GameObject chipGO = GetItem(chipInfo.contentName +
                                    (chipInfo.color ? Chip.chipTypes[id] : string.Empty));
        chipGO.transform.position = position;
        chipGO.name = chipInfo.contentName + (chipInfo.color ? Chip.chipTypes[id] : string.Empty);
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Enchanter asd = chipGO.GetComponent<Enchanter>();

        if (asd)
        {
            asd.sourceSolution = solution;
            asd.coord = coord;
        }

        asd.SelfDestroy();

        return chip;
    }

    /// <summary>
    /// Powerup spawner used by AddPowerup. It resolves the chip info, returns null for an unknown
    /// name, appends the colour type when the info is coloured, and installs the chip in the slot.
    /// </summary>
    public Chip GetNewBomb(int2 coord, string powerup, Vector3 position, int id)
    {
        var chipInfo = SessionAssistant.main.chipInfos.Find(pu => pu.name == powerup);
        if (chipInfo == null)
            return null;
        id = Mathf.Clamp(id, 0, Chip.colors.Length - 1);
        GameObject chipGO = GetItem(chipInfo.contentName + (chipInfo.color ? Chip.chipTypes[id] : string.Empty));
        chipGO.transform.position = position;
        chipGO.name = chipInfo.contentName + (chipInfo.color ? Chip.chipTypes[id] : string.Empty);
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Slot.GetSlot(coord).chip = chip;
        return chip;
    }

    /// <summary>
    /// Spawns by prefab name only and does not assign the chip to the slot. AddCRB decides after a
    /// check whether to install it.
    /// </summary>
    public Chip GetNewCRB(int2 coord, string CRBName, Vector3 position)
    {
        GameObject chipGO = GetItem(CRBName);
        chipGO.transform.position = position;
        chipGO.name = CRBName;
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();
        return chip;
    }

    /// <summary>
    /// Barrel variant of the shared spawn pattern.
    /// </summary>
    public Chip GetNewBarrel(int2 coord, Vector3 position)
    {
        GameObject chipGO = GetItem("Barrel");
        chipGO.transform.position = position;
        chipGO.name = "Barrel";
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Slot.GetSlot(coord).chip = chip;

        return chip;
    }

    /// <summary>
    /// Buried crystal variant of the shared spawn pattern.
    /// </summary>
    public Chip GetNewBuriedCrystal(int2 coord, Vector3 position)
    {
        GameObject chipGO = GetItem("BuriedCrystal");
        chipGO.transform.position = position;
        chipGO.name = "BuriedCrystal";
        if (Slot.GetSlot(coord).chip)
        {
            chipGO.transform.position = Slot.GetSlot(coord).chip.transform.position;
        }

        Chip chip = chipGO.GetComponent<Chip>();

        Slot.GetSlot(coord).chip = chip;

        return chip;
    }

    /// <summary>
    /// Turns the chip at coord into the named powerup, keeping its colour or picking a random one
    /// for an empty slot. The old chip moves to the Boost sorting layer. It is then destroyed, or,
    /// when sendExistingChipToPowerup is set, marked busy and passed to the new bomb.
    /// </summary>
    public Chip AddPowerup(int2 coord, string powerup, bool sendExistingChipToPowerup = false)
    {
        var slot = Slot.GetSlot(coord).GetComponent<Slot>();

        var chip = slot.chip;

        int id;
        if (chip)
        {
            id = chip.id;
        }
        else
        {
            // Next(0, n) returns 0 to n-1, so with 6 colours the id is any of 0 to 5.
            id = SessionAssistant.rnd.Next(0, Chip.colors.Length);
        }

        Chip rollbackChip = null;
        if (chip)
        {
            Game3Utility.SetSortingLayerRecursive(chip.gameObject, "Boost", 15);
            if (sendExistingChipToPowerup)
            {
                rollbackChip = chip;
                rollbackChip.busy = true;
            }
            else
            {
                Destroy(chip.gameObject);
            }
        }

        // GetNewBomb overwrites slot.chip, so from here the kept chip is reachable only through
        // rollbackChip.
        chip = GetNewBomb(slot.coord, powerup, slot.transform.position, id);
        if (sendExistingChipToPowerup)
        {
            chip.gameObject.GetComponent<IBomb>().InitializeWithReplacedChip(rollbackChip);
        }
        
        return chip;
    }

    /// <summary>
    /// Spawns the CRB first and checks CanSlotContainCRB. On failure it destroys the new chip, logs
    /// a warning and returns null, with the slot untouched. On success it installs the new chip and
    /// treats the old one as AddPowerup does, keeping it in crb.ReplacedChip when asked.
    /// </summary>
    public Chip AddCRB(int2 coord, string CRBType, bool sendExistingChipToPowerup = false)
    {
        var slot = Slot.GetSlot(coord).GetComponent<Slot>();
        var chip = slot.chip;

        var newChip = GetNewCRB(slot.coord, CRBType, slot.transform.position);
        var crb = newChip.GetComponent<CRBChip>();
        // The check runs while slot.chip is still the old chip, because CanSlotContainCRB asks
        // that chip's logic for swappable neighbours.
        if (!CanSlotContainCRB(slot, crb))
        {
            Debug.LogWarning(" AddCRB() CanSlotContainCRB=false, type=" + CRBType + "   coord=" + coord);
            Destroy(newChip.gameObject);
            return null;
        }

        slot.chip = newChip;

        if (chip)
        {
            Game3Utility.SetSortingLayerRecursive(chip.gameObject, "Boost", 15);
            if (sendExistingChipToPowerup)
            {
                chip.busy = true;
                crb.ReplacedChip = chip;
            }
            else
            {
                Destroy(chip.gameObject);
            }
        }

        return newChip;
    }

    /// <summary>
    /// True when at least one swappable slot from the current chip holds a chip the CRB can swap
    /// with. False when there are none or none match. slot.chip must be set, since its logic is
    /// read.
    /// </summary>
    public bool CanSlotContainCRB(Slot slot, CRBChip crb)
    {
        List<Slot> swappableSlots = slot.chip.logic.GetSwappableSlots();
        foreach (var otherSlot in swappableSlots)
        {
            if (otherSlot.chip && crb.IsSwappableWith(otherSlot.chip))
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Picks a random non-busy simple chip from the whole scene and converts it with the coordinate
    /// overload. Returns false if the scene has no simple chips, none is chosen, or the chosen one
    /// has no slot.
    /// </summary>
    public bool AddPowerup(string powerup, bool sendExistingChipToPowerup = false)
    {
        // FindObjectsOfType scans every active object, so each call costs a full scene search.
        var chips = new List<SimpleChip>(FindObjectsOfType<SimpleChip>());
        if (chips.Count == 0)
            return false;
        SimpleChip chip = chips.Where(x => x != null && (!x.chip.busy)).ToList().GetRandomSeeded();
        
        if (!chip)
            return false;
        var slot = chip.chip.slot;
        if (slot)
        {
            AddPowerup(slot.coord, powerup, sendExistingChipToPowerup);
            return true;
        }
        return false;
    }

    /// <summary>
    /// With radius, it first hits the four straight neighbours. In each one, it crushes the bottom,
    /// middle and top layers that allow it through CanBeCrushedByNearSlot, and destroys a chip that
    /// reports itself destroyable by a near match. Then it crushes the centre slot's layers top,
    /// middle, bottom; for a capture bomb blast, each layer must also pass
    /// CanBeCrushedByCaptureBombBlast.
    /// </summary>
    public void BlockCrush(int2 coord, bool radius, List<Chip> chips = null, bool force = false, bool isArrowShot = false, bool isCaptureBombBlast = false)
    {
        IBlock blockInstance = null;
        IBlock blockTopInstance = null;
        IBlock blockBottomInstance = null;
        Slot slot = null;

        if (radius)
        {
            foreach (Side side in Utils.straightSides)
            {
                blockInstance = null;
                blockTopInstance = null;
                blockBottomInstance = null;
                slot = null;

                slot = Slot.GetSlot(coord, side);

                if (!slot)
                    continue;
                
                blockBottomInstance = slot.blockBottom;
                if (blockBottomInstance && blockBottomInstance.CanBeCrushedByNearSlot(isArrowShot))
                    blockBottomInstance.BlockCrush(chips, force);

                blockInstance = slot.block;
                if (blockInstance && blockInstance.CanBeCrushedByNearSlot(isArrowShot))
                    blockInstance.BlockCrush(chips, force);
                
                blockTopInstance = slot.blockTop;
                if (blockTopInstance && blockTopInstance.CanBeCrushedByNearSlot(isArrowShot))
                    blockTopInstance.BlockCrush(chips, force);

                if (slot.chip && slot.chip.logic.IsDestroyableByNearMatch(isArrowShot))
                    slot.chip.DestroyChip();
            }
        }

        slot = Slot.GetSlot(coord);
        if (slot)
        {
            blockInstance = slot.block;
            blockTopInstance = slot.blockTop;
            blockBottomInstance = slot.blockBottom;
        }

        // Layers of the centre slot are crushed top first.
        if (blockTopInstance)
        {
            if (!isCaptureBombBlast || blockTopInstance.CanBeCrushedByCaptureBombBlast())
            {
                blockTopInstance.BlockCrush(chips, force);
                // An arrow shot that crushes the top layer stops here, leaving the centre slot's
                // middle and bottom layers untouched.
                if (isArrowShot == true)
                {
                    return;
                }
            }
        }

        if (blockInstance)
        {
            if (!isCaptureBombBlast || blockInstance.CanBeCrushedByCaptureBombBlast())
            {
                blockInstance.BlockCrush(chips, force);
            }
        }

        if (blockBottomInstance)
        {
            if (!isCaptureBombBlast || blockBottomInstance.CanBeCrushedByCaptureBombBlast())
            {
                blockBottomInstance.BlockCrush(chips, force);
            }
        }
    }

    /// <summary>
    /// Destroys the chips in the four straight neighbours that allow near-match destruction,
    /// tagging each with the solution before destroying it.
    /// </summary>
    public void NeighbourChipCrush(Solution solution, int2 coord)
    {
        Slot slot = null;

        foreach (Side side in Utils.straightSides)
        {
            slot = null;

            slot = Slot.GetSlot(coord, side);

            if (!slot)
                continue;

            if (slot.chip && slot.chip.logic.IsDestroyableByNearMatch(false))
            {
                slot.chip.solution = solution;
                slot.chip.DestroyChip();
            }
        }
    }

    /// <summary>
    /// Looks only at the first chip. Returns true when it has no collectable part or that part is
    /// goo-affected, and false for a null or empty list.
    /// </summary>
    public bool isChipsGooEffected(List<Chip> chips)
    {
        if (chips != null && chips.Count > 0)
        {
            Chip chip = chips[0];
            var cc = chip.collectableChip;
            if (!cc || cc.isGooEffected) return true;
        }

        return false;
    }

    /// <summary>
    /// Works in two passes. The first lists every block layer in the chips' own slots with no crush
    /// check. The second adds neighbour layers that pass CanBeCrushedByNearSlot and are not listed
    /// yet. Example: two chips beside the same neighbour block add that block once.
    /// </summary>
    public List<IBlock> GetAffectedBlocks(List<Chip> chips, bool isArrowShot = false)
    {
        List<IBlock> blocks = new List<IBlock>();

        foreach (Chip chip in chips)
        {
            if (chip.slot)
            {
                Slot slot = chip.slot;

                if (slot.block)
                {
                    blocks.Add(slot.block);
                }

                if (slot.blockTop)
                {
                    blocks.Add(slot.blockTop);
                }

                if (slot.blockBottom)
                {
                    blocks.Add(slot.blockBottom);
                }
            }
        }

        // Only this second pass checks for duplicates, and it covers neighbour layers only.
        foreach (Chip chip in chips)
        {
            if (chip.slot)
            {
                Slot slot = chip.slot;

                foreach (Side side in Utils.straightSides)
                {
                    Slot nextSlot = Slot.GetSlot(slot.coord, side);
                    if (nextSlot)
                    {
                        if (nextSlot.block && nextSlot.block.CanBeCrushedByNearSlot(isArrowShot) &&
                            !blocks.Contains(nextSlot.block))
                        {
                            blocks.Add(nextSlot.block);
                        }

                        if (nextSlot.blockTop && nextSlot.blockTop.CanBeCrushedByNearSlot(isArrowShot) &&
                            !blocks.Contains(nextSlot.blockTop))
                        {
                            blocks.Add(nextSlot.blockTop);
                        }

                        if (nextSlot.blockBottom && nextSlot.blockBottom.CanBeCrushedByNearSlot(isArrowShot) &&
                            !blocks.Contains(nextSlot.blockBottom))
                        {
                            blocks.Add(nextSlot.blockBottom);
                        }
                    }
                }
            }
        }

        return blocks;
    }

    /// <summary>
    /// Draws the board outline slot by slot. For each diagonal where the slot and both adjacent
    /// side neighbours are empty, it places a three-piece outer corner. On each empty side, it
    /// stretches one edge sprite over whatever length the corner pieces leave.
    /// </summary>
    private void DrawFieldBackground()
    {
        float squareSize, cornerSize, innerDistance, borderDistance;
        GameObject corner;
        SpriteRenderer cornerSR;
        bool[] isOuterCorner;
        Vector3 cornerSize3;

        Slot slot, bottomSlot, bottomLeftSlot, bottomRightSlot, leftSlot, rightSlot, topLeftSlot, topRightSlot, topSlot;

        // Sprite sizes are measured from throwaway instances, which are destroyed right after
        // their bounds are read.
        corner = Instantiate(cornerOuterBottomLeft);
        cornerSR = corner.GetComponent<SpriteRenderer>();
        cornerSize = cornerSR.bounds.size.y;
        Destroy(corner);

        corner = Instantiate(cornerInner);
        cornerSR = corner.GetComponent<SpriteRenderer>();
        innerDistance = cornerSR.bounds.size.x;
        Destroy(corner);

        corner = Instantiate(square);
        cornerSR = corner.GetComponent<SpriteRenderer>();
        squareSize = cornerSR.bounds.size.x;
        // Distance from the slot centre to its side. All piece positions are local to the slot
        // transform.
        borderDistance = (squareSize / 2);
        Destroy(corner);

        for (int x = 0; x < field.width; x += 1)
        {
            for (int y = 0; y < field.height; y += 1)
            {
                slot = Slot.GetSlot(x, y);

                if (!slot)
                    continue;

                Transform slotTransform = slot.transform;

                topLeftSlot = slot[Side.TopLeft];
                topRightSlot = slot[Side.TopRight];
                bottomLeftSlot = slot[Side.BottomLeft];
                bottomRightSlot = slot[Side.BottomRight];
                leftSlot = slot[Side.Left];
                rightSlot = slot[Side.Right];
                topSlot = slot[Side.Top];
                bottomSlot = slot[Side.Bottom];

                // Outer corner flags: 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right. The
                // edge sizing below reads them.
                isOuterCorner = new bool[4];

                if (!leftSlot && !topSlot && !topLeftSlot)
                {
                    corner = Instantiate(cornerOuterBottomLeft);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance - cornerSize3.x,
                        borderDistance);

                    corner = Instantiate(cornerOuterTopLeft);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance - cornerSize3.x,
                        borderDistance + cornerSize3.y);

                    corner = Instantiate(cornerOuterTopRight);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance, borderDistance + cornerSize3.y);

                    isOuterCorner[0] = true;
                }

                if (!rightSlot && !topSlot && !topRightSlot)
                {
                    corner = Instantiate(cornerOuterBottomLeft90);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(borderDistance - cornerSize3.x,
                        (borderDistance + cornerSize3.y));

                    corner = Instantiate(cornerOuterTopLeft90);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(borderDistance,
                        (borderDistance + cornerSize3.y));

                    corner = Instantiate(cornerOuterTopRight90);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(borderDistance,
                        borderDistance);

                    isOuterCorner[1] = true;
                }

                if (!leftSlot && !bottomSlot && !bottomLeftSlot)
                {
                    corner = Instantiate(cornerOuterBottomLeft270);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance,
                        -borderDistance);

                    corner = Instantiate(cornerOuterTopLeft270);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance - cornerSize3.x,
                        -borderDistance);

                    corner = Instantiate(cornerOuterTopRight270);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance - cornerSize3.x,
                        (-borderDistance + cornerSize3.y));

                    isOuterCorner[2] = true;
                }

                if (!rightSlot && !bottomSlot && !bottomRightSlot)
                {
                    corner = Instantiate(cornerOuterBottomLeft180);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(borderDistance,
                        (-borderDistance + cornerSize3.y));

                    corner = Instantiate(cornerOuterTopLeft180);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(borderDistance,
                        -borderDistance);

                    corner = Instantiate(cornerOuterTopRight180);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(borderDistance - cornerSize3.x,
                        -borderDistance);

                    isOuterCorner[3] = true;
                }

                // The left edge starts at the square size and loses what the corners already
                // cover, while locY moves its start down past a top corner. Example: squareSize 1,
                // cornerSize 0.2 and outer corners at top-left and bottom-left give height 0.6,
                // starting 0.2 below the top.
                if (!leftSlot)
                {
                    float height = squareSize;
                    float locY = 0;
                    if (isOuterCorner[0])
                    {
                        height -= cornerSize;
                        locY -= cornerSize;
                    }

                    if (isOuterCorner[2])
                    {
                        height -= cornerSize;
                    }

                    // An occupied top-left diagonal next to an empty left side gets an inner
                    // corner piece.
                    if (topLeftSlot)
                    {
                        corner = Instantiate(cornerInner);
                        corner.transform.SetParent(slotTransform, false);
                        cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                        corner.transform.localPosition = new Vector3(-borderDistance - cornerSize3.x,
                            borderDistance);
                        height -= cornerSize3.y;
                        locY -= cornerSize3.y;
                    }

                    if (bottomLeftSlot)
                    {
                        corner = Instantiate(cornerInner90);
                        corner.transform.SetParent(slotTransform, false);
                        cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                        corner.transform.localPosition = new Vector3(-borderDistance - cornerSize3.x,
                            ((-borderDistance) + cornerSize3.y));
                        height -= cornerSize3.y;
                    }

                    corner = Instantiate(edge270);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance - cornerSize3.x,
                        (borderDistance + locY));
                    // Dividing the wanted height by the sprite's measured height makes the result
                    // independent of the sprite's own size.
                    corner.transform.localScale = new Vector3(corner.transform.localScale.x, height / cornerSize3.y,
                        corner.transform.localScale.z);
                }

                // Mirror of the left edge, using the right-hand corner flags and inner corner
                // pieces.
                if (!rightSlot)
                {
                    float height = squareSize;
                    float locY = 0;
                    if (isOuterCorner[1])
                    {
                        height -= cornerSize;
                        locY -= cornerSize;
                    }

                    if (isOuterCorner[3])
                    {
                        height -= cornerSize;
                    }

                    if (topRightSlot)
                    {
                        corner = Instantiate(cornerInner270);
                        corner.transform.SetParent(slotTransform, false);
                        cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                        corner.transform.localPosition = new Vector3(borderDistance, borderDistance);
                        height -= cornerSize3.y;
                        locY -= cornerSize3.y;
                    }

                    if (bottomRightSlot)
                    {
                        corner = Instantiate(cornerInner180);
                        corner.transform.SetParent(slotTransform, false);
                        cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                        corner.transform.localPosition = new Vector3(borderDistance, ((-borderDistance) + cornerSize3.y));
                        height -= cornerSize3.y;
                    }

                    corner = Instantiate(edge90);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(borderDistance, (borderDistance + locY));
                    corner.transform.localScale = new Vector3(corner.transform.localScale.x, height / cornerSize3.y,
                        corner.transform.localScale.z);
                }

                // Horizontal counterpart: outer corners trim cornerSize, occupied diagonal
                // neighbours trim innerDistance, and locX moves the start right past the left-hand
                // piece.
                if (!topSlot)
                {
                    float width = squareSize;
                    float locX = 0;
                    if (isOuterCorner[0])
                    {
                        width -= cornerSize;
                        locX += cornerSize;
                    }

                    if (isOuterCorner[1])
                    {
                        width -= cornerSize;
                    }

                    if (topLeftSlot)
                    {
                        width -= innerDistance;
                        locX += innerDistance;
                    }

                    if (topRightSlot)
                    {
                        width -= innerDistance;
                    }

                    corner = Instantiate(edge);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance + locX, (borderDistance + cornerSize3.y));
                    corner.transform.localScale = new Vector3(width / cornerSize3.x, corner.transform.localScale.y,
                        corner.transform.localScale.z);
                }

                // Bottom edge, using the bottom corner flags and diagonals.
                if (!bottomSlot)
                {
                    float width = squareSize;
                    float locX = 0;
                    if (isOuterCorner[2])
                    {
                        width -= cornerSize;
                        locX += cornerSize;
                    }

                    if (isOuterCorner[3])
                    {
                        width -= cornerSize;
                    }

                    if (bottomLeftSlot)
                    {
                        width -= innerDistance;
                        locX += innerDistance;
                    }

                    if (bottomRightSlot)
                    {
                        width -= innerDistance;
                    }

                    corner = Instantiate(edge180);
                    corner.transform.SetParent(slotTransform, false);
                    cornerSize3 = corner.GetComponent<SpriteRenderer>().bounds.size;
                    corner.transform.localPosition = new Vector3(-borderDistance + locX, -borderDistance);
                    corner.transform.localScale = new Vector3(width / cornerSize3.x, corner.transform.localScale.y,
                        corner.transform.localScale.z);
                }
            }
        }
    }

    /// <summary>
    /// Both overloads ignore counts of zero or less. This one uses the slot's world position.
    /// </summary>
    public void ShowMatchCountAnim(Slot slot, int count)
    {
        if (count > 0)
        {
            ShowMatchCountAnim(slot.transform.position, count);
        }
    }

    public void ShowMatchCountAnim(Vector3 pos, int count)
    {
        if (count > 0)
        {
            StartCoroutine(ShowMatchCountAnimRoutine(pos, count));
        }
    }

    /// <summary>
    /// Takes a pooled popup, writes "+count" on it and recycles it after 0.8 seconds. Example:
    /// count 3 shows "+3".
    /// </summary>
    private IEnumerator ShowMatchCountAnimRoutine(Vector3 pos, int count)
    {
        //animation pooling
        GameObject anim = ObjectPoolManagerExtension.Retrieve(gameObject, "MatchCountAnim", string.Empty);
        anim.transform.position = pos;
        anim.GetComponentInChildren<TextMeshPro>().text = "+" + count;
        yield return new WaitForSeconds(0.8f);
        ObjectPoolUnityExtension.Recycle(anim);
    }

    /// <summary>
    /// Same as ShowMatchCountAnim, but with the charm bracelet popup.
    /// </summary>
    public void ShowMatchCountCharmBraceletAnim(Slot slot, int count)
    {
        if (count > 0)
        {
            ShowMatchCountCharmBraceletAnim(slot.transform.position, count);
        }
    }

    public void ShowMatchCountCharmBraceletAnim(Vector3 pos, int count)
    {
        if (count > 0)
        {
            StartCoroutine(ShowMatchCountCharmBraceletAnimRoutine(pos, count));
        }
    }

    /// <summary>
    /// Same flow as ShowMatchCountAnimRoutine, using the charm bracelet pool key.
    /// </summary>
    private IEnumerator ShowMatchCountCharmBraceletAnimRoutine(Vector3 pos, int count)
    {
        //animation pooling
        GameObject anim = ObjectPoolManagerExtension.Retrieve(gameObject, "MatchCountCharmBraceletAnim", string.Empty);
        anim.transform.position = pos;
        anim.GetComponentInChildren<TextMeshPro>().text = "+" + count;
        yield return new WaitForSeconds(0.8f);
        ObjectPoolUnityExtension.Recycle(anim);
    }

    /// <summary>
    /// Sets up the charm bracelet collection values, then waits for the charm popup pool warm-up.
    /// </summary>
    public IEnumerator DoEventSpecificInitialization()
    {
        SessionAssistant.main.InitializeCharmBraceletCollectionValues();
        yield return StartCoroutine(preCacheCharmBraceletAnim());
    }
    /// <summary>
    /// When a bracelet charm type is active, one charm popup is retrieved and recycled a frame
    /// later, leaving an instance in the pool before the first match.
    /// </summary>
    IEnumerator preCacheCharmBraceletAnim()
    {
        if (SessionAssistant.CurrentBraceletCharmType != CollectionType.NONE)
        {
            //animation pooling for charm animation
            GameObject anim = ObjectPoolManagerExtension.Retrieve(gameObject, "MatchCountCharmBraceletAnim", string.Empty);
            yield return null;
            ObjectPoolUnityExtension.Recycle(anim);
        }
        yield return null;
    }

    /// <summary>
    /// The charm count takes priority: if it is positive, only the charm popup appears. Otherwise
    /// the chip count popup appears if that count is positive, and nothing appears if neither is.
    /// </summary>
    public void ShowMatchCount(Vector3 centerOfChips, int collectionCountOfChips, int collectionCountOfCharms)
    {
        if (collectionCountOfCharms > 0)
        {
            FieldAssistant.main.ShowMatchCountCharmBraceletAnim(centerOfChips, collectionCountOfCharms);
        }
        else if (collectionCountOfChips > 0)
        {
            FieldAssistant.main.ShowMatchCountAnim(centerOfChips, collectionCountOfChips);
        }
    }

    /// <summary>
    /// Runs level-end tasks in ascending Priority, each to completion before the next, and skips
    /// those whose IsNeedToRunTask returns false. OrderBy is stable, so tasks with equal priority
    /// keep their list order.
    /// </summary>
    public IEnumerator DoLevelEndBehaviours()
    {
        if (LevelEndDialogTasks == null) yield break;
        var sortedTasks = LevelEndDialogTasks.OrderBy(t => t.Priority);
        foreach (var task in sortedTasks)
        {
            if (task.IsNeedToRunTask())
                yield return StartCoroutine(task.Run());
        }
    }
}
