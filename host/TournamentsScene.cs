using System.Collections.Generic;
using System.Linq;
using SharedCore.FiniteStateMachine;
using SyleRex.TG.Leaderboards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;
using EventType = LimitedTimeEventAssistant.EventType;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the tournaments (Star, Magic Match and Badge Collection)
    /// and the Royal Tournament: the events' general data (their icon on a region's node, one
    /// node each in the regions), the leagues' assistant with the served leagues bundle, the
    /// badger assistant with the Badge Collection tournament's served bundle, the map's event
    /// buttons, the leaderboard popups (with the player's league) and announcements, the leagues'
    /// popup, the field's level-end tasks with their toasts, the points callout and sounds, the
    /// Royal Tournament's state with its transitions, its region, stage button and level dialogs
    /// (art is a blank placeholder).
    /// </summary>
    internal static class TournamentsScene
    {
        static readonly AssetByGuidBundleReference nodeIcon = Ref("tournament_node_icon", "TournamentNodeIcon", typeof(GameObject));
        static readonly AssetByGuidBundleReference defaultBadges = Ref("default_badges", "DefaultBadges", typeof(BadgeCollection));
        static readonly AssetByGuidBundleReference pointsCallout = Ref("event_icon_callout", "EventIconCallout", typeof(GameObject));
        static readonly AssetByGuidBundleReference eventSounds = Ref("event_audio", "EventAudio", typeof(GameObject));
        static readonly string[] mapPanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" };
        static readonly (EventType type, string button)[] buttons =
        {
            (EventType.StarTournamentEvent, "Btn_StarTournament"), (EventType.MagicMatchTournamentEvent, "Btn_MagicMatchTournament"),
            (EventType.BadgeCollectionTournament, "Btn_BadgeCollectionTournament"), (EventType.RoyalTournamentEvent, "Btn_RoyalTournament"),
        };
        /// <summary>The announcements the popups show instead of the leaderboard before the player is enrolled.</summary>
        static readonly string[] announcements = { StarTournamentEventPopup.NOT_ENROLLED_LITERAL, MagicMatchTournamentEventPopup.NOT_ENROLLED_LITERAL, "PirateTournAnnouncement" };
        /// <summary>
        /// Each tournament's (in the order of buttons) leaderboard, recap (an ended one's board),
        /// the rank's reward popup the recap shows and the preview of a row's reward.
        /// </summary>
        static readonly string[] leaderboards = { StarTournamentEventPopup.SHOW_LITERAL, MagicMatchTournamentEventPopup.SHOW_LITERAL, "PirateTournEventPopup", RoyalTournamentEventPopup.SHOW_LITERAL };
        static readonly string[] recaps = { "StarTournamentLeaderboardRecap", UIAssistantScreens.MagicMatchTournamentLeaderboardRecap, UIAssistantScreens.BadgeCollectionTournamentLeaderboardRecap, "RoyalTournamentLeaderboardRecap" };
        static readonly string[] rankRewards = { "StarTournamentRewardPopup", "MagicMatchRewardPopup", "PirateTournRewardPopup", "RoyalTournamentRewardPopup" };
        static readonly string[] previews = { UIAssistantScreens.StarTournamentRewardPreview, UIAssistantScreens.MagicMatchTournamentRewardPreview, UIAssistantScreens.BadgeCollectionTournamentRewardPreview, "RoyalTournamentRewardPreview" };
        static RoyalTournamentState royalTournament;
        static MagicMatchLevelEndTask magicMatchLevelEnd;
        static BadgeCollectionLevelEndTask badgesLevelEnd;
        static LoadingScreenTransitionFromMainMapToRoyalTournament toRoyalTournament;

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The icon an event puts on its region node: the target the stars of a won level fly
            // to (its callout and hit animation).
            var icon = Blank<RegionNodeIconBase>("TournamentNodeIcon");
            icon.gameObject.AddComponent<RectTransform>();
            Set(icon, "_fxRootGameobject", Path<Transform>(icon, "FxRoot"));
            var callout = Path<RegionNodeIconCallout>(icon, "Callout");
            callout.PlayCalloutListenerString = "TournamentNodeIcon.PlayCallout";
            callout.CalloutObject = Path<TextMeshProUGUI>(callout, "Label").gameObject;
            Path<Animator>(icon, "Animator").gameObject.AddComponent<RegionNodeAnimator>();
            Bundle(nodeIcon.AssetBundleName, "assets/events/TournamentNodeIcon.prefab", Publish(icon));
            // A node for each tournament shown on a node (its event's region_node_id), in each region.
            foreach (var region in Regions())
            {
                foreach (var id in new[] { 8100, 8101, 8102 })
                {
                    var node = Path<RegionNode>(region.transform, "node_" + id);
                    Set(node, "_id", id);
                    Set(node, "_centralNodePivot", Path<Transform>(node, "Center"));
                    Set(node, "_topIconPivot", Path<RectTransform>(node, "TopIcon"));
                }
            }

            // The stars a won level shoots at the map's targets (the events' node icons now
            // among them) fly as an icon: the map's star flight gets one if it has none.
            var operations = AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "map_operations"));
            var starFly = operations.LoadAsset<GameObject>("MainMap_StarFly").GetComponent<FlyingObjectOnSceneOperation>();
            operations.Unload(false);
            var starIcon = (AssetByGuidBundleReference)typeof(FlyingObjectOnSceneOperation).GetField("flyingIconPrefabRef", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(starFly);
            if (starIcon == null || !starIcon.IsValid())
            {
                Set(starFly, "flyingIconPrefabRef", Ref("map_star_icon", "MapStarIcon", typeof(GameObject)));
                Bundle("map_star_icon", "assets/map/MapStarIcon.prefab", Publish(Blank<RectTransform>("MapStarIcon")));
            }

            // The leagues' data, served as the config's features.leagues bundle.
            var leagues = ScriptableObject.CreateInstance<LeagueData>();
            leagues.LeagueInfoCollection = new List<LeagueData.LeagueInfo> { new LeagueData.LeagueInfo { Id = 1, NameLocalizationKey = "LEAGUE_1" }, new LeagueData.LeagueInfo { Id = 2, NameLocalizationKey = "LEAGUE_2" } };
            Served("leagues_data", "TournamentLeagueData", leagues);

            // The badges: the Badge Collection tournament's own (its served bundle) and the default
            // ones; the badge's animator controller leads its clearance to the state "Cleared".
            var badge = Blank<PieceBadge>("Badge_shell");
            badge.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
            {
                transitions = new[] { new AnimatorTransition { trigger = PieceBadge.AnimatorTrigger_StartClearance, to = PieceBadge.AnimatorState_Cleared } },
            };
            badge.gameObject.AddComponent<SharedCore.RootTask>();
            Publish(badge);
            Served("badge_tournament_8102", "BadgeCollection", Badges(badge.gameObject));
            Bundle(defaultBadges.AssetBundleName, "assets/events/DefaultBadges.asset", Badges(badge.gameObject));

            // The leaderboard popups (the tournaments' with their league), the announcements and the map's buttons.
            League(Leaderboard<StarTournamentEventPopup>(StarTournamentEventPopup.SHOW_LITERAL, EventType.StarTournamentEvent));
            League(Leaderboard<MagicMatchTournamentEventPopup>(MagicMatchTournamentEventPopup.SHOW_LITERAL, EventType.MagicMatchTournamentEvent));
            League(Leaderboard<BadgeCollectionTournamentEventPopup>("PirateTournEventPopup", EventType.BadgeCollectionTournament));
            LeaguePopup();
            var royal = Leaderboard<RoyalTournamentEventPopup>(RoyalTournamentEventPopup.SHOW_LITERAL, EventType.RoyalTournamentEvent);
            Button(royal, "btn lets go/Btn_LetsGo", royal.OnLetsGoButtonClicked);
            // An ended tournament's recap (its final board) and the rank's reward popup it shows
            // on closing, before the reward's chest.
            Leaderboard<StarTournamentRecapPopup>(recaps[0], EventType.StarTournamentEvent);
            Leaderboard<MagicMatchTournamentRecapPopup>(recaps[1], EventType.MagicMatchTournamentEvent);
            Leaderboard<BadgeCollectionTournamentRecapPopup>(recaps[2], EventType.BadgeCollectionTournament);
            Leaderboard<RoyalTournamentRecapPopup>(recaps[3], EventType.RoyalTournamentEvent);
            foreach (var name in rankRewards)
            {
                var reward = Panel<DialogPanel>(name);
                reward.gameObject.AddComponent<LeaderboardRewardRank>();
                var close = Path<DialogButton>(Button(reward, "btn x/Btn_X"), "");
                UnityEditor.Events.UnityEventTools.AddStringPersistentListener(close.GetComponent<FrameGatedButton>().onClick, close.CloseDialog, name);
            }
            // The rank reward's preview that a leaderboard row's chest opens: the rank, the chest,
            // the gold and the other rewards, X.
            foreach (var name in previews)
            {
                var preview = Panel<LeaderboardRewardPreviewDialog>(name);
                preview.DialogName = name;
                preview.DialogTitle = Path<TextMeshProUGUI>(preview, "Title");
                preview.ChestImage = Path<RawImage>(preview, "Chest");
                preview.ChestBronze = preview.ChestSilver = preview.ChestGold = new Texture2D(1, 1);
                preview.GoldBlock = Path<Transform>(preview, "Gold").gameObject;
                preview.GoldCounter = Path<TextMeshProUGUI>(preview, "Gold/Counter");
                preview.AdditionalRewardBlock = Path<Transform>(preview, "Additional").gameObject;
                preview.AdditionalRewardTitle = Path<TextMeshProUGUI>(preview, "Additional/Title");
                Button(preview, "btn x/Btn_X", preview.OnCloseButtonClick);
            }
            foreach (var name in announcements)
            {
                var announcement = Panel<DialogPanel>(name);
                Button(announcement, "btn x/Btn_X", announcement.Close);
            }
            EventButtons();

            // The points callout (its number, gone at its clip's end) that a level's points pop
            // up on the board, and the events' sounds.
            var points = Blank<MagicMatchCallOut>("EventIconCallout");
            points.numberText = Path<TextMeshPro>(points, "Number");
            var pointsClip = new AnimationClip { name = "EventIconCallout", length = 1f };
            pointsClip.AddEvent(new AnimationEvent { functionName = nameof(MagicMatchCallOut.KillObject), time = 0.9f });
            points.gameObject.AddComponent<Animation>().clip = pointsClip;
            Bundle(pointsCallout.AssetBundleName, "assets/events/EventIconCallout.prefab", Publish(points));
            Bundle(eventSounds.AssetBundleName, "assets/events/EventAudio.prefab", Publish(Blank<Transform>("EventAudio")));

            // The level-end tasks of the points a level brought (Magic Match's, Badge
            // Collection's), each with its toast over the canvas: it counts at its clip's start,
            // and goes at its end (the Badge Collection's, once counted).
            var magicMatch = Toast<MagicMatchLevelEndToast>("MagicMatchLevelEndToast", nameof(MagicMatchLevelEndToast.StartAnimating), "DestroySelf");
            magicMatch.label = Path<TextMeshProUGUI>(magicMatch, "Label");
            magicMatchLevelEnd = ScriptableObject.CreateInstance<MagicMatchLevelEndTask>();
            magicMatchLevelEnd.MagicMatchToastReference = Toast(magicMatch);
            var badges = Toast<BadgeCollectionLevelEndToast>("BadgeCollectionLevelEndToast", nameof(BadgeCollectionLevelEndToast.StartToastSound), nameof(BadgeCollectionLevelEndToast.StartAnimating));
            badges.label = Path<TextMeshProUGUI>(badges, "Label");
            badgesLevelEnd = ScriptableObject.CreateInstance<BadgeCollectionLevelEndTask>();
            badgesLevelEnd.BadgeCollectionToastReference = Toast(badges);

            // The Royal Tournament's state, entered from the map and from its levels.
            royalTournament = ScriptableObject.CreateInstance<RoyalTournamentState>();
            royalTournament.name = "RoyalTournamentState";
            royalTournament.Data.Message = "GameFlow.RoyalTournamentState";
            Set(royalTournament, "LevelGameplayState", levelGameplay);
            Set(royalTournament, "MainMapState", mainMap);
            toRoyalTournament = ScriptableObject.CreateInstance<LoadingScreenTransitionFromMainMapToRoyalTournament>();
            toRoyalTournament.TransitionTo = ProgressionType.RoyalTournament;
            RoyalTournamentRegion();
        }

        static readonly AssetByGuidBundleReference royalRegion = Ref("royal_tournament_region", "RoyalTournamentRegion", typeof(GameObject));
        static readonly AssetByGuidBundleReference stageButton = Ref("royal_tournament_stage_button", "RoyalTournamentStageButton", typeof(GameObject));
        static readonly AssetByGuidBundleReference royalBanner = Ref("royal_tournament_banner", "RoyalTournamentBanner", typeof(GameObject));
        static readonly AssetByGuidBundleReference royalBackground = Ref("royal_tournament_background", "RoyalTournamentBackground", typeof(TextAsset));
        static readonly AssetByGuidBundleReference dockedButton = Ref("royal_tournament_docked_button", "RoyalTournamentDockedButton", typeof(GameObject));
        static readonly AssetByGuidBundleReference backButton = Ref("royal_tournament_back_button", "RoyalTournamentBackButton", typeof(GameObject));
        static readonly AssetByGuidBundleReference crownFly = Ref("royal_tournament_crown_fly", "RoyalTournamentCrownFly", typeof(GameObject));
        static readonly AssetByGuidBundleReference scrollFly = Ref("royal_tournament_scroll_fly", "RoyalTournamentScrollFly", typeof(GameObject));

        /// <summary>A flight's operation (in its bundle) with the icon it flies (in a bundle of its own).</summary>
        static void Fly(AssetByGuidBundleReference operation, string icon)
        {
            var iconRef = Ref(operation.AssetBundleName + "_icon", icon, typeof(GameObject));
            Bundle(iconRef.AssetBundleName, "assets/events/" + icon + ".prefab", Publish(Blank<RectTransform>(icon)));
            var fly = Blank<FlyingObjectOnSceneOperation>(operation.AssetName);
            Set(fly, "flyingIconPrefabRef", iconRef);
            Bundle(operation.AssetBundleName, "assets/events/" + operation.AssetName + ".prefab", Publish(fly));
        }

        /// <summary>
        /// The Royal Tournament's region (RegionManager's defaults): its prefab, the stage button
        /// (its title the stage to play, its tap the stage's level), the banner the crowns fly
        /// to, the level's background, its docked button on the map and its back button, and the
        /// crown's flight.
        /// </summary>
        static void RoyalTournamentRegion()
        {
            var region = Blank<Canvas>("RoyalTournamentRegion");
            Bundle(royalRegion.AssetBundleName, "assets/events/RoyalTournamentRegion.prefab", Publish(region));

            var stage = Blank<RoyalTournamentStageButton>("RoyalTournamentStageButton");
            stage.gameObject.AddComponent<RectTransform>();
            stage.StageAnimator = stage.gameObject.AddComponent<Animator>();
            stage.FXRoot = Path<Transform>(stage, "FXRoot");
            stage.ScrollFlyDestination = Path<Transform>(stage, "ScrollFlyDestination");
            var title = Path<TextMeshProUGUI>(stage, "Title");
            stage.ButtonText = title.gameObject.AddComponent<LeaderboardMapButtonTitle>();
            var localize = title.gameObject.AddComponent<I2.Loc.Localize>();
            localize.mTerm = "RT_STAGE";
            localize.LocalizeCallBack = new I2.Loc.EventCallback { Target = stage.ButtonText, MethodName = "OnLocalizeLevelNumber" };
            Button(stage, "Btn_Play", stage.OnClick);
            Bundle(stageButton.AssetBundleName, "assets/events/RoyalTournamentStageButton.prefab", Publish(stage));

            var banner = Blank<RoyalTournamentRegionTopBanner>("RoyalTournamentBanner");
            banner.gameObject.AddComponent<RectTransform>();
            banner.CrownTarget = Path<Transform>(banner, "CrownTarget");
            Bundle(royalBanner.AssetBundleName, "assets/events/RoyalTournamentBanner.prefab", Publish(banner));
            Bundle(royalBackground.AssetBundleName, "assets/events/RoyalTournamentBackground.bytes", new TextAsset(new byte[0]) { name = "RoyalTournamentBackground" });

            var docked = Blank<RectTransform>("RoyalTournamentDockedButton");
            Path<Button>(docked, "Btn_RoyalTournament");
            Bundle(dockedButton.AssetBundleName, "assets/events/RoyalTournamentDockedButton.prefab", Publish(docked));
            var back = Blank<RoyalTournamentBackButton>("RoyalTournamentBackButton");
            back.gameObject.AddComponent<RectTransform>();
            UnityEditor.Events.UnityEventTools.AddPersistentListener(back.GetComponent<FrameGatedButton>().onClick, back.OnButtonClick);
            Bundle(backButton.AssetBundleName, "assets/events/RoyalTournamentBackButton.prefab", Publish(back));
            // A won level's crown flies from the stage button to the banner, its scrolls to the
            // banner's scroll target.
            Path<FlyingTarget>(banner, "ScrollTarget").FlyingTargetName = "RoyalTournamentFlyingScrollTargetName";
            Fly(crownFly, "RoyalTournamentCrown");
            Fly(scrollFly, "RoyalTournamentScroll");
        }

        /// <summary>A level-end toast with its clip, whose events (the first at its start, the second at its end) it takes.</summary>
        static T Toast<T>(string name, string start, string end) where T : Component
        {
            var toast = Blank<T>(name);
            toast.gameObject.AddComponent<RectTransform>();
            toast.gameObject.AddComponent<ChipAnimationEvent>();
            var clip = new AnimationClip { name = name, length = 2f };
            clip.AddEvent(new AnimationEvent { functionName = start, time = 0.1f });
            clip.AddEvent(new AnimationEvent { functionName = end, time = 1.9f });
            toast.gameObject.AddComponent<Animation>().clip = clip;
            return toast;
        }

        /// <summary>The toast in a bundle of its own.</summary>
        static AssetByGuidBundleReference Toast(Component toast)
        {
            var reference = Ref(toast.name.ToLowerInvariant(), toast.name, typeof(GameObject));
            Bundle(reference.AssetBundleName, "assets/events/" + toast.name + ".prefab", Publish(toast));
            return reference;
        }

        /// <summary>The regions' prefabs (in the bundles MapScene makes).</summary>
        static IEnumerable<GameObject> Regions()
        {
            var baked = AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "baked_core"));
            var served = new[] { "region2_bundle", "region3_bundle" }.Select(name => AssetBundle.LoadFromMemory(System.Text.Encoding.UTF8.GetBytes(name))).ToList();
            var regions = served.Prepend(baked).SelectMany(bundle => bundle.LoadAllAssets<RegionDisplayData>()).Select(data => data.RegionPrefab).ToList();
            baked.Unload(false);
            served.ForEach(bundle => bundle.Unload(false));
            return regions;
        }

        static BadgeCollection Badges(GameObject badge)
        {
            var badges = ScriptableObject.CreateInstance<BadgeCollection>();
            Set(badges, "Badges", new List<BadgeCollection.BadgePrefabNameAssociation> { new BadgeCollection.BadgePrefabNameAssociation { Name = "shell", BadgePrefab = badge } });
            return badges;
        }

        /// <summary>A bundle the server serves (its bytes are its name), with the asset.</summary>
        static void Served(string name, string assetName, Object asset)
        {
            UnityEngine.StandIn.Player.RegisterAssetBundle(name, System.Text.Encoding.UTF8.GetBytes(name),
                new AssetBundle(new Dictionary<string, Object> { { assetName, asset } }) { name = name });
        }

        /// <summary>
        /// A leaderboard popup: its spinner, X, and the list of the board's players (a row each,
        /// the player's own pinned at the bottom) with their rank, name, score and reward.
        /// </summary>
        static T Leaderboard<T>(string name, EventType type) where T : DialogPanel
        {
            var popup = Panel<T>(name);
            Set(popup, "spinner", popup.gameObject.AddComponent<Animator>());
            Button(popup, "btn x/Btn_X", popup.Close);
            var view = Path<RectTransform>(popup, "Leaderboard");
            view.sizeDelta = new Vector2(600f, 400f);
            view.gameObject.AddComponent<CanvasGroup>();
            var scroll = view.gameObject.AddComponent<LeaderboardInfiniteScroll>();
            scroll.viewport = Path<RectTransform>(view, "Viewport");
            scroll.viewport.sizeDelta = view.sizeDelta;
            scroll.content = Path<RectTransform>(scroll.viewport, "Content");
            scroll.content.sizeDelta = new Vector2(600f, 400f);
            scroll.content.gameObject.AddComponent<VerticalLayoutGroup>();
            Set(scroll, "template", Row(type));
            Set(popup, "leaderboardScroll", scroll);
            return popup;
        }

        /// <summary>A tournament popup's league ribbon: the player's league (its name and icon), whose button shows the leagues.</summary>
        static void League<T>(TournamentPopup<T> popup) where T : TournamentBaseEvent
        {
            var ribbon = Path<LeagueRibbonScript>(popup, "LeagueRibbon");
            ribbon.leagueText = Path<TextMeshProUGUI>(ribbon, "LeagueText");
            ribbon.leagueIcon = Path<Image>(ribbon, "LeagueIcon");
            popup.LeagueRibbonObject = ribbon.gameObject;
            Button(ribbon, "Btn_LeagueInfo", popup.OnLeagueInfoButtonPressed);
        }

        /// <summary>The leagues' popup: a badge (name, icon) for each league in its scroll list, X.</summary>
        static void LeaguePopup()
        {
            var leagues = Panel<LeagueDialog>(LeagueDialog.DialogName);
            leagues.ScrollRectForRanks = Scroll(leagues, "Ranks");
            leagues.ContentTransform = leagues.ScrollRectForRanks.content;
            var badge = Blank<LeagueBadge>("LeagueBadge");
            badge.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 200f);
            badge.BadgeText = Path<TextMeshProUGUI>(badge, "Name");
            badge.LeagueImage = Path<Image>(badge, "Icon");
            leagues.ContentPrefab = Publish(badge);
            var close = Path<DialogButton>(Button(leagues, "btn x/Btn_X"), "");
            UnityEditor.Events.UnityEventTools.AddStringPersistentListener(close.GetComponent<FrameGatedButton>().onClick, close.ClosePopup, LeagueDialog.DialogName);
        }

        /// <summary>A leaderboard's row of the tournament: the player's variant and the others', the league dividers.</summary>
        static RoyalTournamentItemGeneral Row(EventType type)
        {
            var row = Blank<RoyalTournamentItemGeneral>("LeaderboardRow");
            row.TournamentType = type;
            // Its required RectTransform and LayoutElement.
            row.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 100f);
            row.GetComponent<LayoutElement>().preferredHeight = 100f;
            Set(row, "you", RowItem(row, "You"));
            Set(row, "notYou", RowItem(row, "NotYou"));
            Set(row, "itemPromote", Path<Transform>(row, "Promote").gameObject);
            Set(row, "itemDemote", Path<Transform>(row, "Demote").gameObject);
            Publish(row);
            return row;
        }

        static RoyalTournamentItem RowItem(Component parent, string name)
        {
            var item = Path<RoyalTournamentItem>(parent, name);
            item.leagueIcons = Path<LeagueIcons>(item, "LeagueIcons");
            item.leagueIcons.LeagueIconImage = Path<Image>(item.leagueIcons, "League");
            item.leagueIcons.LeagueIconPromote = Path<Image>(item.leagueIcons, "Promote");
            item.leagueIcons.LeagueIconDemote = Path<Image>(item.leagueIcons, "Demote");
            Set(item, "userName", Path<TextMeshProUGUI>(item, "Name"));
            Set(item, "score", Path<TextMeshProUGUI>(item, "Score"));
            var rank = Path<RoyalTournamentRankView>(item, "Rank");
            foreach (var (field, place) in new[] { ("firstPlace", "First"), ("secondPlace", "Second"), ("thirdPlace", "Third") })
            {
                Set(rank, field, Path<Transform>(rank, place).gameObject);
            }
            Set(rank, "text", Path<TextMeshProUGUI>(rank, "Number"));
            Set(item, "rankView", rank);
            var banner = Path<RoyalTournamentUserRewardBunner>(item, "Banner");
            foreach (var place in new[] { "first", "second", "third" })
            {
                Set(banner, place, Path<Transform>(banner, place).gameObject);
            }
            Set(item, "rewardBunner", banner);
            var reward = Path<RoyalTournamentItemReward>(item, "Reward");
            foreach (var field in new[] { "GoldIcon", "UnlimitedLives", "Lives", "Cherries", "SuperCharmStar", "SuperArrowVolley", "ArrowVolley", "CharmBomb", "Arrow", "Enchanter", "Moves", "ChestBronze", "ChestSilver", "ChestGold" })
            {
                Set(reward, field, Path<Transform>(reward, field).gameObject);
            }
            foreach (var field in new[] { "CounterFirstPrize", "CounterSecondPrize", "CounterThirdPrize", "CounterGeneral" })
            {
                Set(reward, field, Path<TextMeshProUGUI>(reward, field));
            }
            Button(reward, "", reward.OnRewardIconClicked);
            Set(item, "rewardIcons", reward);
            Set(item, "avatar", Path<Image>(item, "Avatar"));
            Set(item, "ratioFitter", Path<AspectRatioFitter>(item, "Avatar"));
            return item;
        }

        /// <summary>
        /// The events' buttons in the map's UI, in its shared EventButtons container: each opens
        /// its event's popup; the Royal Tournament's is the map's tournament button.
        /// </summary>
        static void EventButtons()
        {
            var bundle = AssetBundle.LoadFromFile(System.IO.Path.Combine(AssetBundles.AssetBundleManager.GetStreamingAssetsPath(), "ui_map"));
            var map = bundle.LoadAsset<GameObject>("MapUI").transform;
            bundle.Unload(false);
            var container = Path<MapUIEventButtons>(map, "EventButtons");
            var added = new List<GameEventButtonBase>();
            foreach (var (type, name) in buttons)
            {
                var go = Path<Transform>(container, name).gameObject;
                go.AddComponent<FrameGatedButton>();
                go.AddComponent<DialogButton>();
                var button = go.AddComponent<GameEventButtonMapUI>();
                button.EventType = type;
                if (type == EventType.RoyalTournamentEvent) go.AddComponent<RTmapButton>();
                added.Add(button);
            }
            container.EventButtons = (container.EventButtons ?? new GameEventButtonBase[0]).Concat(added).ToArray();
            // The docked icons, where the Royal Tournament puts its button (on the map) and its
            // back button (in the tournament).
            var docked = Path<DockedEventIcons>(map, "DockedEventIcons");
            if (docked.IconsLeft == null) docked.IconsLeft = Path<RectTransform>(docked, "IconsLeft");
            if (docked.IconsRight == null) docked.IconsRight = Path<RectTransform>(docked, "IconsRight");
        }

        /// <summary>The objects in the Game scene.</summary>
        static void Create()
        {
            var events = Object.FindObjectOfType<LimitedTimeEventAssistant>();
            events.DefaultEventIconCalloutBundleGuid = pointsCallout;
            events.DefaultEventAudioPrefabBundleGuid = eventSounds;
            foreach (var type in new[] { EventType.StarTournamentEvent, EventType.MagicMatchTournamentEvent, EventType.BadgeCollectionTournament })
            {
                var data = ScriptableObject.CreateInstance<GeneralGameEventData>();
                data.RegionNodeIcon = nodeIcon;
                events.AddGeneralEventData(type, data);
            }
            Add<LeaguesAssistant>("LeaguesAssistant");
            Object.FindObjectOfType<FieldAssistant>().LevelEndDialogTasks.AddRange(new ILevelEndTask[] { magicMatchLevelEnd, badgesLevelEnd });
            var badger = Object.FindObjectOfType<BadgerAssistant>() ?? Add<BadgerAssistant>("BadgerAssistant");
            if (badger.DefaultBadgeCollection == null || !badger.DefaultBadgeCollection.IsValid()) badger.DefaultBadgeCollection = defaultBadges;

            var ui = Object.FindObjectOfType<UIAssistant>();
            // The leaderboards are loaded when shown and unloaded once closed (each holds its rows);
            // a recap stays, so that shown again after a dialog shown over it, it shows the ended
            // tournament it keeps (TournamentPopup.ShowScreen), not the live one.
            foreach (var name in leaderboards.Concat(recaps))
            {
                var dialog = MapDialog(name, name);
                dialog.LoadingType = UIAssistant.LoadingType.MANUAL;
                dialog.UnloadType = recaps.Contains(name) ? UIAssistant.UnloadBehaviour.OFF : UIAssistant.UnloadBehaviour.ON;
                ui.Dialogs.Add(dialog);
            }
            foreach (var name in announcements.Concat(rankRewards))
            {
                ui.Dialogs.Add(MapDialog(name, name));
            }
            // A reward's preview over the tournament's leaderboard or recap.
            for (int i = 0; i < previews.Length; i++)
            {
                var dialog = MapDialog(previews[i], previews[i]);
                dialog.IgnorePanels.AddRange(new[] { leaderboards[i], recaps[i] });
                ui.Dialogs.Add(dialog);
            }
            // The leagues' popup, over a tournament's popup.
            ui.Dialogs.Add(new Dialog { Name = LeagueDialog.DialogName, Panels = { LeagueDialog.DialogName }, LoadingType = UIAssistant.LoadingType.MANUAL, UnloadType = UIAssistant.UnloadBehaviour.ON });
            // The Royal Tournament's levels: the level's start, challenge and end dialogs.
            ui.Dialogs.Add(new Dialog { Name = "RoyalTournamentStartLevel", Panels = { "StartLevel" } });
            ui.Dialogs.Add(new Dialog { Name = "RoyalTournamentChallengeDetails", Panels = { "ChallengeDetails" }, IgnorePanels = { "Field" }, LoadingType = UIAssistant.LoadingType.MANUAL, UnloadType = UIAssistant.UnloadBehaviour.ON });
            ui.Dialogs.Add(new Dialog { Name = "RoyalTournamentEndPassed", Panels = { "LevelSuccess" } });
            ui.Dialogs.Add(new Dialog { Name = "RoyalTournamentEndFailed", Panels = { "End_Failed" } });

            // The Royal Tournament's state in the game flow, with its transitions to and from the
            // map and its levels.
            var machine = Object.FindObjectOfType<FiniteStateMachine>();
            machine.States.Add(royalTournament);
            Link(machine, mainMap, royalTournament, toRoyalTournament);
            var toMap = ScriptableObject.CreateInstance<RoyalTournamentToMainMapTransition>();
            toMap.MainMapState = ProgressionType.MainMap;
            Link(machine, royalTournament, mainMap, toMap);
            Link(machine, royalTournament, levelGameplay, ScriptableObject.CreateInstance<LoadingScreenTransition>());
            Link(machine, levelGameplay, royalTournament, ScriptableObject.CreateInstance<LevelGameplayToRoyalTournamentTransition>());
            Object.FindObjectOfType<SessionAssistant>().RoyalTournamentState = royalTournament;
            var regions = Object.FindObjectOfType<RegionManager>();
            Set(regions, "_defaultRoyalTournamentRegion", royalRegion);
            Set(regions, "_defaultRoyalTournamentLevelButtonPrefab", stageButton);
            Set(regions, "_defaultRoyalTournamentBannerPrefab", royalBanner);
            Set(regions, "_defaultRoyalTournamentGameplayBackground", royalBackground);
            Set(regions, "_defaultRoyalTournamentDockedUIButtonPrefab", dockedButton);
            Set(regions, "_defaultRoyalTournamentDockedUIBackButtonPrefab", backButton);
            regions.RoyalTournamentCrownFlyingOperation = crownFly;
            regions.RoyalTournamentScrollFlyingOperation = scrollFly;
        }

        /// <summary>
        /// Not the scene's but the host's part as the player: it closes the tournaments' popups
        /// the map shows (their X), and an ended tournament's recap and its rank's reward popup.
        /// </summary>
        internal static void PlayAsHost()
        {
            var popups = new[] { StarTournamentEventPopup.SHOW_LITERAL, MagicMatchTournamentEventPopup.SHOW_LITERAL, "PirateTournEventPopup", RoyalTournamentEventPopup.SHOW_LITERAL }.Concat(announcements).Concat(recaps).Concat(rankRewards).ToList();
            System.Action<string> close = name =>
            {
                if (popups.Contains(name)) CharmKing.Instance.StartCoroutine(Close(name));
            };
            UIAssistant.onShowDialog += close;
            UIAssistant.onShowPopup += close;
        }

        static System.Collections.IEnumerator Close(string name)
        {
            yield return new WaitForSeconds(1f);
            var button = GameObject.Find(name)?.transform.Find("btn x/Btn_X");
            if (button == null || !button.gameObject.activeInHierarchy) yield break;
            System.Console.WriteLine("host: the player closes " + name);
            foreach (var handler in button.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>())
            {
                handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left });
            }
        }

        static void Link(FiniteStateMachine machine, State from, State to, CoroutineTransition transition)
        {
            machine.Transitions.Add(new FiniteStateMachine.TransitionLink { From = from, To = to, Transition = transition });
        }

        static Dialog MapDialog(string name, string panel)
        {
            var dialog = new Dialog { Name = name, Panels = { panel } };
            dialog.IgnorePanels.AddRange(mapPanels);
            return dialog;
        }

        static AssetByGuidBundleReference Ref(string bundle, string name, System.Type type)
        {
            return new AssetByGuidBundleReference { AssetBundleName = bundle, AssetName = name, AssetType = type };
        }
    }
}
