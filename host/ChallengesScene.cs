using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChallengeSystem;
using Newtonsoft.Json.Linq;
using SharedCore.FiniteStateMachine;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.General;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using static Host.ProgressionScene;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the challenges: the challenge assistant with the region
    /// challenges' provider and its tiles and the tutorial challenge's provider and its tile,
    /// Claude's state controller with Claude's cloud (which each region's Claude node shows on
    /// the map, and a tap on it opens the challenges), the challenges' popup
    /// ("ClaudeChallenge_Popup") and the local event manager that tells the SDK's flows of each
    /// change of the game flow's state. The build ships the flows of data/flows, which the
    /// challenges of the config run on (art is a blank placeholder).
    /// </summary>
    internal static class ChallengesScene
    {
        static GameObject cloud, tile, unlockTile, comingSoon;

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The flows the build ships (the SDK's bundled flows), as the server serves them.
            var flows = System.IO.Path.Combine(Find("src"), "data", "flows");
            var settings = Resources.Load<Settings>("TGSettings");
            foreach (var flow in JArray.Parse(File.ReadAllText(System.IO.Path.Combine(flows, "flows.json"))))
            {
                settings.Flows.BundledFlows[(long)flow["id"]] = new BundledFlow { UpdatedAt = (DateTime)flow["updatedAt"], Content = File.ReadAllText(System.IO.Path.Combine(flows, (string)flow["id"], "config.json")) };
            }

            // Claude's cloud: its animator and the part a tap on the map reaches.
            var claude = Blank<Claude3d>("ClaudeCloud");
            claude.gameObject.AddComponent<Animator>();
            claude.MyTappbleCanvasObjects = new[] { Path<Canvas>(claude, "Claude_holder") };
            Button(claude, "Claude_holder/Btn_Claude", claude.OnClaudeTapped);
            // Claude's strike in a level's super storm, which the storm waits for once it shows
            // Claude: the event of the clip that shows him calls his broadcaster of the impact.
            // (Unity's animator calls its clips' events; the stand-in's Animator calls none, so
            // the clip is a legacy one, played when he shows.)
            claude.gameObject.AddComponent<MessengerBroadcaster>().Message = "ClaudeImpact";
            var strike = new AnimationClip { name = "Super Storm", length = 0.5f };
            strike.AddEvent(new AnimationEvent { functionName = "Broadcast", time = 0.25f });
            claude.gameObject.AddComponent<Animation>().clip = strike;
            cloud = Publish(claude);

            tile = Tile("ClaudeChallenge_Insert");
            // The tutorial's challenge has a tile of its own, made as the region challenges'.
            unlockTile = Tile("UnlockTutorialChallengeTile");
            // A region without challenges shows one that is coming soon.
            comingSoon = Publish(Blank<RectTransform>("ComingSoonChallenge_Insert"));

            // The popup: the list of tiles, the node Claude is shown at, Claude's charge, X.
            var popup = Panel<ClaudeMapDialog>("ClaudeChallenge_Popup");
            var scroll = Scroll(popup, "scroll_area");
            scroll.content.gameObject.AddComponent<VerticalLayoutGroup>();
            popup.scrollRoot = scroll.content;
            Set(popup, "_scrollRect", scroll);
            popup.claudeNode = Path<Transform>(popup, "ClaudeNode");
            popup.ClaudesRenderCamera = Path<Camera>(popup, "ClaudeNode/ClaudesRenderCamera");
            popup.chargeText = Path<TMPro.TextMeshProUGUI>(popup, "Charge");
            Button(popup, "btn_x/Btn_X", popup.OnExitButton);
        }

        /// <summary>
        /// A challenge's tile: its texts, its progress bar with the goals' dividers, its prize,
        /// and its Go and Claim buttons.
        /// </summary>
        static GameObject Tile(string name)
        {
            var insert = Blank<ClaudeListInsert>(name);
            insert.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 200f);
            insert.background = insert.gameObject.AddComponent<Image>();
            insert.titleText = Path<TMPro.TextMeshProUGUI>(insert, "Title");
            insert.titleSubTimerText = Path<TMPro.TextMeshProUGUI>(insert, "Timer");
            insert.bottomDescriptionText = Path<TMPro.TextMeshProUGUI>(insert, "Description");
            insert.nextRewardText = Path<TMPro.TextMeshProUGUI>(insert, "NextReward");
            insert.progressBarFill = Path<Scrollbar>(insert, "ProgressBar");
            insert.meterCountText = Path<TMPro.TextMeshProUGUI>(insert, "ProgressBar/Meter");
            insert.dividersContainer = Path<RectTransform>(insert, "ProgressBar/dividersContainer");
            insert.dividersTransformLeft = Path<RectTransform>(insert, "ProgressBar/Left");
            insert.dividersTransformRight = Path<RectTransform>(insert, "ProgressBar/Right");
            insert.dividersTransformRight.localPosition = new Vector3(500f, 0f, 0f);
            insert.divider = Path<Image>(insert.dividersContainer, "divider").gameObject;
            insert.prizeIcon = Path<Image>(insert, "ProgressBar/PrizeIcon");
            insert.goButton = Button(insert, "btn_go/Btn_Go", insert.OnGoButtonPressed).transform.parent.gameObject;
            insert.claimButton = Button(insert, "btn_claim/Btn_Claim", insert.OnClaimButtonPressed).transform.parent.gameObject;
            return Publish(insert);
        }

        /// <summary>The objects in the Game scene.</summary>
        static void Create()
        {
            var ui = UnityEngine.Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "ClaudeChallenge_Popup", Panels = { "ClaudeChallenge_Popup" }, IgnorePanels = { "MapUI", "MainMenuTopBar", "MainMenuBottomBar" } });

            var claude = Inactive("ClaudeStateController");
            Set(claude.AddComponent<ClaudeStateController>(), "CloudPrefab", cloud);
            claude.SetActive(true);

            // The game flow's state changes, as the SDK's local events the flows wait for.
            var events = Inactive("CharmKingLocalEventManager");
            Set(events.AddComponent<CharmKingLocalEventManager>(), "GameflowFsm", UnityEngine.Object.FindObjectOfType<FiniteStateMachine>());
            events.SetActive(true);

            // The assistant with its providers; the challenges' progress is measured over a
            // level's play (from entering its state to leaving it).
            var challenges = Inactive("ChallengeAssistant");
            var regions = Path<RegionChallengeProvider>(challenges.transform, "RegionChallengeProvider");
            regions.ChallengeTilePrefab = tile;
            regions.ComingSoonChallengeTilePrefab = comingSoon;
            var tutorial = Path<TutorialChallengeProvider>(challenges.transform, "TutorialChallengeProvider");
            tutorial.UnlockChallengeTutorialPrefab = unlockTile;
            var assistant = challenges.AddComponent<ChallengeAssistant>();
            Set(assistant, "_challengeProviders", new List<UnityEngine.Object> { regions, tutorial });
            var level = new GuidReference();
            Set(level, "_guid", levelGameplay.Data.UniqueId.ToString());
            Set(assistant, "_referenceSnapshotStates", new List<GuidReference> { level });
            Set(assistant, "_updateChallengesStates", new List<GuidReference> { level });
            challenges.SetActive(true);
        }

        static GameObject Inactive(string name)
        {
            var found = new GameObject(name);
            found.SetActive(false);
            return found;
        }
    }
}
