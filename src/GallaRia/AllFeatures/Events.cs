/*
 * Runs scripted UI tests for three timed map events: Cloudy Climb, King's Challenge and Sunshine
 * Streak. Each test coroutine yields ResetState, starts one or more events, sets progress with
 * Interact.UpdateProgress, and then walks scene-object paths. At each step it clicks buttons and
 * checks visibility, TextMeshPro text, animator states or sounds. The shared helper
 * EventProgression finds the active level nodes on an event pathway, clicks the first one, and
 * keeps starting and winning levels until a target count is reached. Inherited helpers such as
 * StartLevel and the btn_ path fields are used unqualified. Every test yields nested coroutines in
 * order, so each UI step finishes before the next begins.
 */
using System.Collections;
using UnityEngine;
using SyleRex.UITestTools;

namespace GallaRia.AllFeatures
{
	/// <summary>
	/// Holds the event tests as IEnumerator coroutines and declares no fields of its own. Each test
	/// rebuilds its starting point itself and ends the same way: a yielded Wait.Seconds followed by
	/// Interact.SaveFPS, with a label made from the test name and its description.
	/// </summary>
	public class Events : TestBase
	{
		/// <summary>
		/// Empty constructor. Each test does its own preparation by yielding ResetState first.
		/// </summary>
		public Events()
		{
		}

		/// <summary>
		/// Plays a run of event levels, starting from the first active node on whichever event
		/// pathway is found. With maxlevel 0 it counts the matching nodes, plays that many levels,
		/// and wins the sixth with one star. With any other value it plays exactly that many
		/// levels, all with three stars. Because the loop is a do-while, it always plays at least
		/// one level. Only the first node is clicked. Later levels are started by StartLevel after
		/// each success-next click, so callers yield this while the event's level-select screen is
		/// open.
		/// </summary>
		public IEnumerator EventProgression(int maxlevel = 0)
		{
			// Rounds played so far. It is compared with maxlevel after each round, and with 6 to
			// pick the one-star win.
			var currentlevelcount = 0;
			// Both roots are tried in this order. Nodes from every root that is found and active
			// go into one list, with the first root's nodes ahead of the second's.
			var startpoint = new System.Collections.Generic.List<string>() { "UIMap/CloudyClimbMap/nodes/KOTH_LevelSelect_Pathway", "UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes" }; // CloudyClimb or LTLE
			// Exact GameObject names a level node must have. The comparison uses ==, so an object
			// with any other name, including one without the (Clone) suffix, is neither counted
			// nor clicked.
			var eventslist = new System.Collections.Generic.List<string>() { "LTLELevelButton(Clone)", "KOTH_UnlockedNode_AllAnims(Clone)" }; // CloudyClimb or LTLE level nodes
			// Paths of the matching nodes, kept in discovery order. Only the first entry is
			// clicked. The number of levels is carried by maxlevel, not by this list.
			var mem = new System.Collections.Generic.List<string>();
			// Remembers whether the caller asked for auto-counting. This is needed because
			// maxlevel is incremented during the scan, and afterwards its value can no longer tell
			// the two modes apart. The flag is read again inside the loop to choose the one-star
			// round.
			var zero = false;
			if (maxlevel == 0)
			{
				zero = true;
			}
			// Worked example: suppose only the LTLE pathway is active and its ten holders each
			// contain one active LTLELevelButton(Clone). Then mem receives ten paths, and with
			// maxlevel 0 the scan raises maxlevel to 10. If neither root is found, nothing is
			// added.
			foreach (var startpointstring in startpoint)
			{
				var go = GameObject.Find(startpointstring);
				// A root is used only if Find returned it and it is active in the hierarchy. A
				// missing or inactive root is skipped silently, with no error at this point.
				if (go != null && go.activeInHierarchy)
				{
					// Searches exactly two levels below the root. The root's direct children are
					// treated as holders, and only their direct children are compared by name, so
					// a node nested any deeper is never found.
					foreach (Transform nodestorns in go.transform)
					{
						foreach (Transform nodes in nodestorns)
						{
							// A node's name can equal at most one entry of the list, so each node
							// adds at most one path and one maxlevel increment.
							foreach (var eve in eventslist)
							{
								// Only nodes active in the hierarchy are counted. A node that is
								// present but inactive does not raise the auto-count and cannot
								// become the first node clicked.
								if (nodes.gameObject.activeInHierarchy && nodes.gameObject.name == eve && !mem.Contains(startpointstring))
								{
									// Stores the node as the path string returned by
									// GetGameObjectPath. This is the same form of string the
									// Interact click helpers are given throughout this class.
									mem.Add(GetGameObjectPath(nodes.gameObject));
									// Only in auto-count mode. An explicit maxlevel keeps the
									// value the caller passed, whatever number of nodes was found.
									if (zero)
									{
										maxlevel++;
									}
								}
							}
						}
					}
				}
			}
			// Precondition: at least one matching node was found. With an empty list, indexing it
			// throws ArgumentOutOfRangeException before any click is made. The entry used is the
			// first one found, in hierarchy order under the first active root.
			var currentlevel = mem[0];
			// The only node click in the method. Each later round goes straight to StartLevel
			// after the previous round's success-next click.
			yield return Interact.ObsoleteWaitClickAndDelay(currentlevel);

			// The body runs before the condition, so maxlevel 1 or lower still plays one level.
			// Trace with maxlevel 3: the count becomes 1, 2 and then 3, and the loop stops after
			// the third success-next click. A caller such as C25528 then yields its own StartLevel
			// to play the level that follows.
			do
			{
				currentlevelcount++;
				// Yielded fresh each round. It follows either the first node click or the previous
				// round's success-next click.
				yield return StartLevel();
				// The one-star branch needs both auto-count mode and a sixth round, so it is
				// reached only when at least six nodes were counted. Explicit calls such as
				// EventProgression(10) win every level with 3 stars.
				if (currentlevelcount == 6 && zero)
				{
					//win with 1 star
					yield return Interact.CompleteLevelAfterSeconds(1, 5);
				}
				else
				{
					//win
					yield return Interact.CompleteLevelAfterSeconds(3, 5);
				}
				// Leaves the success screen. The next round's StartLevel, or the caller after the
				// last round, continues from whatever this click opens.
				yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			} while (currentlevelcount < maxlevel);
		}

		/// <summary>
		/// Plays the first Cloudy Climb node with a three-star win. It expects all three LevelStar
		/// objects on the success screen, and afterwards node 1's FinishedNode checkmark on the
		/// event map. The Timeout of 2,000,000 ms is about 33 minutes, and with the 750x1334
		/// EditorResolution it appears on every test in this class.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_CloudyClimbKOTH_C25524() // check the user awarded 3 stars whenever a Cloudy Climb level is completed
		{
			// Yielded before anything else, so each test starts from the same state. ResetFPS
			// comes after it, which keeps the reset outside the span that SaveFPS closes at the
			// end.
			yield return ResetState();
			Interact.ResetFPS();
			// In every Cloudy Climb test the event is started before UpdateProgress(19). C25526
			// shows that with progress 18 the same button opens the not-reached dialog instead of
			// the announcement.
			StartEventCloudyClimb();
			yield return Interact.UpdateProgress(19);
			// Opening the event always takes these steps in order: the map event button, then the
			// announcement's Play On, and only then a node on the Gingerbread event map.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");

			yield return StartLevel();
			// Passes stars: 3 because the three waits below need star, star_1 and star_2 to be
			// enabled. A lower star count would leave at least one of those waits unmet.
			yield return Interact.CompleteLevelAfterSeconds(stars: 3);
			yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star/LevelStar");
			yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_1/LevelStar");
			yield return Wait.ObjectEnabled("UI/LevelSuccess/ScreenLayoutGroup/StarsObject/star_2/LevelStar");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// Closing the start dialog that follows the success screen returns to the event map.
			// That is where node 1 must now show the FinishedNode checkmark.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/FinishedNode/Checkmark");
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			// The closing pause before SaveFPS. Every test ends with this same pair.
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_CloudyClimbKOTH_C25524_check the user awarded 3 stars whenever a Cloudy Climb level is completed");
		}

		/// <summary>
		/// Checks the map's Cloudy Climb button. The button must be enabled, its label must match
		/// one to three digits followed by ' Days Left', and a click must bring up the
		/// announcement, which is then closed with the title-area X.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_CloudyClimbKOTH_C25525() // check Cloudy Climb event button
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventCloudyClimb();
			yield return Interact.UpdateProgress(19);
			Check.CheckEnabled("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			// The third argument is true wherever the expected text is the digit pattern. It is
			// false where fixed wording such as 'Unlock the Event!' is expected.
			Check.TextMeshProEquals("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC/CCLabelBMFontv2", @"\d{1,3} Days Left", true);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Wait.ObjectEnabled("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen");
			// Unlike the wait-and-click helpers, Interact.Click is called without yield. The test
			// therefore goes straight on to the yielded Wait.Seconds.
			Interact.Click("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/TitleArea/Btn_X/button_x");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_CloudyClimbKOTH_C25525_check Cloudy Climb event button");
		}

		/// <summary>
		/// Checks both gates of the announcement. At progress 18 the button must open the
		/// not-reached dialog with the 'Pass level 18' wording. After UpdateProgress(19) it must
		/// open the Gingerbread announcement. The announcement's title, description, prize text,
		/// timer and both buttons are verified before the test enters the event and backs out to
		/// the map.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_CloudyClimbKOTH_C25526() // check Cloudy Climb event announcement popup
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventCloudyClimb();
			// One below the 19 used by the other Cloudy Climb tests. This makes the button click
			// below land on the locked path.
			yield return Interact.UpdateProgress(18);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Wait.ObjectEnabled("UI/EventLevelNotReachedDialog/backbox_dialog_green");
			Check.TextMeshProEquals("UI/EventLevelNotReachedDialog/CCLabelBMFontv2", "Unlock the Event!", false);
			Check.TextMeshProEquals("UI/EventLevelNotReachedDialog/CCLabelBMFontv2_1 Static", "Pass level 18 to unlock this event!", false);
			Interact.Click("UI/EventLevelNotReachedDialog/CCBFile/Btn_Ok");
			// Raises progress while the map is shown. The button is then opened twice: once for
			// the flavor image and an X close, and again for the full set of content checks.
			yield return Interact.UpdateProgress(19);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Wait.ObjectEnabled("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen");
			Check.CheckEnabled("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/FlavorImage");
			Interact.Click("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/TitleArea/Btn_X/button_x");
			// Runs between the two opens, after the X click, so the map button's label is expected
			// to be back in view.
			Check.TextMeshProEquals("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC/CCLabelBMFontv2", @"\d{1,3} Days Left", true);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Wait.ObjectEnabled("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen");
			Check.TextMeshProEquals("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/TitleArea/Title", "JOLLY GINGERBREAD!", false);
			Check.TextMeshProEquals("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/Description", "Pass 5 levels, without losing a life, to win the Giant's Treasure! Limited time only!", false);
			Check.CheckEnabled("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/FlavorImage");
			Check.TextMeshProEquals("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/FlavorImage/PrizeText", "You'll receive:", false);
			Check.TextMeshProEquals("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/ScrollBG/Timer", @"\d{1,3} Days Left", true);
			Check.CheckEnabled("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/TitleArea/Btn_X/button_x");
			Check.CheckEnabled("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			// Play On enters the event map and BackButton leaves it, so the test finishes on the
			// main map before the final wait.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_CloudyClimbKOTH_C25526_check Cloudy Climb event announcement popup");
		}

		/// <summary>
		/// Covers the event map in stages. First come static checks of five nodes, the top bar and
		/// the timer, then a node 1 win with its animator states. Four sections follow, each after
		/// ResetGameEventProgress(784): a full auto-count run with prize claim, taps on nodes 1 to
		/// 4, a second full run followed by taps on the completed event, and a failed level with
		/// map and gameplay sound checks.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_CloudyClimbKOTH_C25527() // check Cloudy Climb event region screen
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventCloudyClimb();
			yield return Interact.UpdateProgress(19);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			yield return Wait.ObjectEnabled("GingerbreadCanvas(Clone)/EventMap/Backdrop");
			// Nodes 1 to 4 must exist, and node 1 must show its ActiveNode. Node 5 is checked only
			// further down, for an inactive ActiveNode.
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)");
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon2/GingerbreadNode(Clone)");
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon3/GingerbreadNode(Clone)");
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon4/GingerbreadNode(Clone)");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/LivesCounter/IconLife");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/GoldCounter/IconGold");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/CherriesCounter/IconCherry");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/Btn_Settings");
			Check.CheckEnabled("UI-BottomTopBar/GingerbreadopUI(Clone)/EventTimer");
			Check.TextMeshProEquals("UI-BottomTopBar/GingerbreadopUI(Clone)/EventTimer/TimerText", @"\d{1,3} Days Left", true);
			Check.CheckEnabled("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			Check.TextMeshProEquals("UI-BottomTopBar/GingerbreadopUI(Clone)/EventTimer/TimerText", @"\d{1,3} Days Left", true);
			// At a fresh start only node 1 is expected to be active. Check.IsDisable covers the
			// ActiveNode of nodes 2 to 5.
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");
			Check.IsDisable("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon2/GingerbreadNode(Clone)/ActiveNode");
			Check.IsDisable("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon3/GingerbreadNode(Clone)/ActiveNode");
			Check.IsDisable("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon4/GingerbreadNode(Clone)/ActiveNode");
			Check.IsDisable("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon5/GingerbreadNode(Clone)/ActiveNode");
			//SAMPLING the level pass before the prize box
			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			//SAMPLING the node unlock animation
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// Node 1's animator is expected to pass through these states in order: 'Locked to
			// Unlocked' after the success-next click, 'Active Resting' after the start dialog is
			// closed, then 'Completed resting'. The gold node child is checked in between.
			yield return Check.AnimatorStateStarted("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)", "Locked to Unlocked", 5);
			//SAMPLING the level starting dialog + animation
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Check.AnimatorStateStarted("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)", "Active Resting");
			Check.CheckEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode/gold node");
			yield return Check.AnimatorStateStarted("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)", "Completed resting");
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");

			//SAMPLING the prize box claim after passing all event levels
			Interact.ResetGameEventProgress(784);
			// Each section from here on follows a ResetGameEventProgress(784) call with that same
			// argument. So each one reopens the event through the map button and the announcement
			// before acting.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn", 2);
			// Auto-count mode. EventProgression counts the active nodes it finds and plays them
			// all, and the gold chest's Claim button must then be available.
			yield return EventProgression();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestGold/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");

			//SAMPLING tapping the event nodes
			Interact.ResetGameEventProgress(784);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			// Taps nodes 1 to 4 in turn through the IfPossible variant. Buttons that must be
			// present, such as BackButton, still go through the plain wait-and-click.
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon2/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon3/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon4/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");

			//SAMPLING tapping the event nodes after the event is completed
			Interact.ResetGameEventProgress(784);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn", 2);
			// Same full run and gold chest claim as the first section. After it, node 1's
			// ActiveNode and nodes 1 to 4 are tapped on the now completed event, and the section
			// ends by waiting for the main Map object.
			yield return EventProgression();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestGold/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon2/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon3/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon4/GingerbreadNode(Clone)", 2, 1);
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			yield return Wait.ObjectEnabled("Map");

			//SAMPLING the event sounds
			Interact.ResetGameEventProgress(784);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			// The AsyncCheck calls are not yielded and their results are not kept. map_theme is
			// checked before node 1 is opened, and gameplay1 after StartLevel. C26156, by
			// contrast, stores the waiter and yields it later.
			AsyncCheck.CheckSoundPlaying("map_theme");
			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");
			yield return StartLevel();
			AsyncCheck.CheckSoundPlaying("gameplay1");
			// After the failure, the out-of-moves dialog is closed with its X and the failed
			// screen with btn_endFailedBtnX, and the event map is then left through BackButton.
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_CloudyClimbKOTH_C25527_check Cloudy Climb event region screen");
		}

		/// <summary>
		/// Checks how failures reset Cloudy Climb progress. Level 1 is failed and replayed to a
		/// win, and the next level is failed. Steps 2 to 4 each play up to a given node with
		/// EventProgression(n), fail the level that follows, walk the dialog chain and close the
		/// path-reset popup. Step 5 repeats this with pause-menu quits, step 6 fails levels with a
		/// different dialog path, and step 7 wins the whole event in airplane mode.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_CloudyClimbKOTH_C25528() // check Cloudy Climb event progress reset
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventCloudyClimb();
			yield return Interact.UpdateProgress(19);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");

			//STEP1: fail 1st level, replay and pass it, then fail 2nd level
			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			// The level 1 failure goes from Give Up straight to End_Failed, with 'LEVEL 1',
			// 'Failed!' and Replay. The next level's failure, after the replayed win, brings up
			// CheckDialogAreYouSure first.
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Wait.ObjectEnabled("UI/End_Failed/backbox_dialog_green");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2", "LEVEL 1", false);
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedReplay);
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			// The expected dialog chain after Give Up on a later level: the 'are you sure' popup,
			// whose Play On returns to OUT OF MOVES; two more rounds of Give Up, each popup closed
			// by X; End_Failed with 'Failed!' and OK; and finally the path-reset popup closed by
			// its X.
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/OutOfMovesEscalating/backbox_dialog_green");
			Check.TextMeshProEquals("UI/OutOfMovesEscalating/Header", "OUT OF MOVES!", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnOk);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP2: 1st start and fail 2nd event level
			yield return EventProgression(2);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/OutOfMovesEscalating/backbox_dialog_green");
			Check.TextMeshProEquals("UI/OutOfMovesEscalating/Header", "OUT OF MOVES!", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnOk);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP3: 1st start and fail 3rd event level
			yield return EventProgression(3);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/OutOfMovesEscalating/backbox_dialog_green");
			Check.TextMeshProEquals("UI/OutOfMovesEscalating/Header", "OUT OF MOVES!", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnOk);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP4: 1st start and fail 4th event level
			yield return EventProgression(4);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/OutOfMovesEscalating/backbox_dialog_green");
			Check.TextMeshProEquals("UI/OutOfMovesEscalating/Header", "OUT OF MOVES!", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnOk);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP5: Quit each event level from the pause menu before claiming the prize

			//STEP5.1: start 1st level and pause: Quit + Areyousure
			Interact.SetHearts(count: 5);
			// Hearts are set to 5 just before this step, and again before step 6, after the
			// failures above. EventProgression(1) then plays a single level before the first pause
			// test.
			yield return EventProgression(1);
			yield return StartLevel();
			// Passes checkDialogAreYouSureNo false and then runs CheckDialogAreYouSure explicitly.
			// Play On on that popup is expected to return to PAUSED. Quit then brings the popup up
			// again, and its X leads to End_Failed, whose OK button ends with the path-reset
			// popup.
			yield return GameplayPauseQuiteClose(checkDialogAreYouSureNo: false);
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/Paused/backbox_dialog_green");
			Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2", "PAUSED", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Wait.ObjectEnabled("UI/End_Failed/backbox_dialog_green");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			Check.TextMeshProEquals("UI/End_Failed/btn replay/Btn_Okay/CCLabelBMFontv2", "OK");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/btn replay/Btn_Okay");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP5.2: start 2nd level and pause: Quit + Areyousure
			yield return EventProgression(2);
			yield return StartLevel();
			yield return GameplayPauseQuiteClose(checkDialogAreYouSureNo: false);
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/Paused/backbox_dialog_green");
			Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2", "PAUSED", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Wait.ObjectEnabled("UI/End_Failed/backbox_dialog_green");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			Check.TextMeshProEquals("UI/End_Failed/btn replay/Btn_Okay/CCLabelBMFontv2", "OK");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/btn replay/Btn_Okay");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP5.3: start 3rd level and pause: Quit + Areyousure
			yield return EventProgression(3);
			yield return StartLevel();
			yield return GameplayPauseQuiteClose(checkDialogAreYouSureNo: false);
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/Paused/backbox_dialog_green");
			Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2", "PAUSED", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Wait.ObjectEnabled("UI/End_Failed/backbox_dialog_green");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			Check.TextMeshProEquals("UI/End_Failed/btn replay/Btn_Okay/CCLabelBMFontv2", "OK");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/btn replay/Btn_Okay");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP5.4: start 4th level and pause: Quit + Areyousure
			yield return EventProgression(4);
			yield return StartLevel();
			yield return GameplayPauseQuiteClose(checkDialogAreYouSureNo: false);
			yield return CheckDialogAreYouSure();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			//SAMPLING
			yield return Wait.ObjectEnabled("UI/Paused/backbox_dialog_green");
			Check.TextMeshProEquals("UI/Paused/CCLabelBMFontv2", "PAUSED", false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_pausedQuit);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Wait.ObjectEnabled("UI/End_Failed/backbox_dialog_green");
			Check.TextMeshProEquals("UI/End_Failed/CCLabelBMFontv2_1", "Failed!", false);
			Check.TextMeshProEquals("UI/End_Failed/btn replay/Btn_Okay/CCLabelBMFontv2", "OK");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/End_Failed/btn replay/Btn_Okay");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			//STEP6: Start and fail each levels 2 times
			Interact.SetHearts(count: 5);
			// Each level here is failed, and Give Up is pressed twice with the popup dismissed by
			// X both times and Play On never used. The failed screen is closed with its X, and
			// CheckDialogProgressReset is expected before the path-reset popup is closed.
			yield return EventProgression(1);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return CheckDialogProgressReset();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			// The same two-Give-Up failure, after two levels are played.
			yield return EventProgression(2);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return CheckDialogProgressReset();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X", 2);

			// The same two-Give-Up failure, after three levels are played.
			yield return EventProgression(3);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return CheckDialogProgressReset();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");

			// The same two-Give-Up failure, after four levels are played.
			yield return EventProgression(4);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return CheckDialogProgressReset();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X");


			//STEP7: Go offline + Win + Claim
			Interact.SetAirplaneMode(true);
			// Runs after airplane mode is set on. The auto-count run, the gold chest claim, the
			// reward popup and the map button's 'EVENT COMPLETE!' dialog are all expected while it
			// is on.
			yield return EventProgression();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestGold/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Wait.ObjectEnabled("UI/CloudyClimbCompletedDialog/backbox_dialog_green");
			Check.TextMeshProEquals("UI/CloudyClimbCompletedDialog/Title", "EVENT COMPLETE!", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/CloudyClimbCompletedDialog/btn_Ok/Btn_KOTH_Ok");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_CloudyClimbKOTH_C25528_check Cloudy Climb event progress reset");
		}

		/// <summary>
		/// Plays all five Cloudy Climb nodes. Four wins are chained through success-next. Node 5 is
		/// then reached by closing the start dialog and tapping it on the map, and its win must
		/// show the gold chest, whose Claim leads to a 'YOU GOT' popup with Icon3Moves. Reopening
		/// the event must then show 'EVENT COMPLETE!'.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_CloudyClimbKOTH_C25529() // check Cloudy Climb event reward and completion
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventCloudyClimb();
			yield return Interact.UpdateProgress(19);
			//passing all 5 levels + prize box claim
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");

			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);

			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);

			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);

			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//SAMPLING claiming the final prize box from the UI
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon5/GingerbreadNode(Clone)");

			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// BlackFade is waited for both before the chest appears and again after Claim, before
			// the reward title.
			yield return Wait.ObjectEnabled("UI/Darkener/BlackFade");
			yield return Wait.ObjectEnabled("UI/PrizeBoxChestGold/LUC_PrizeBox_Appear/box/TreasureChest_Holder (1)/Chest");
			Check.TextMeshProEquals("UI/PrizeBoxChestGold/LUC_PrizeBox_Appear/BtnClaim/BtnClaim/CCLabelBMFontv2", "Claim", false);

			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestGold/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");

			yield return Wait.ObjectEnabled("UI/Darkener/BlackFade");
			yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/LayoutItemsTop/Title");
			Check.TextMeshProEquals("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT", false);
			yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/Icon3Moves");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Wait.ObjectEnabled("GingerbreadCanvas(Clone)/EventMap/Backdrop");
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");

			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Wait.ObjectEnabled("UI/CloudyClimbCompletedDialog/backbox_dialog_green");
			Check.TextMeshProEquals("UI/CloudyClimbCompletedDialog/Title", "EVENT COMPLETE!", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/CloudyClimbCompletedDialog/Btn_X");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_CloudyClimbKOTH_C25529_check Cloudy Climb event reward and completion");
		}

		/// <summary>
		/// Checks the King's Challenge map button at progress 18 and then 19. At 18 a click brings
		/// up the not-reached dialog, which is closed by its X. At 19 the click leads to Let's Go,
		/// which enters the event map. After going back, TimerText must match the days-left
		/// pattern, and one more click must reopen the announcement.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_KingsChallengeLTLE_C26151() // check King's Challenge event button
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventKingsChallenge();
			yield return Interact.UpdateProgress(18);
			Check.CheckEnabled("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_eventLevelNotReachedX);
			yield return Interact.UpdateProgress(19);
			Check.CheckEnabled("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			Check.TextMeshProEquals("UIMap/MapUI/EventButtons/Btn_KingsChallenge/TimerText", @"\d{1,3} Days Left", true);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/backbox_dialog_green");
			Interact.Click("UI/LTLEAnnouncementPopup/btn_x/Btn_X");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_KingsChallengeLTLE_C26151_check King's Challenge event button");
		}

		/// <summary>
		/// Checks the King's Challenge announcement and the not-reached dialog at progress 18, then
		/// plays all ten levels. Four are chained from the first node. The fifth is reached by
		/// reopening the event and tapping level icon_4, and the sixth is won with one star. The
		/// run must give the bronze chest and a BONUS PRIZE announcement, and replaying level
		/// icon_5 must give the silver chest and then the completed dialog.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_KingsChallengeLTLE_C26152() // check King's Challenge event announcement popup
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventKingsChallenge();
			yield return Interact.UpdateProgress(19);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/backbox_dialog_green");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/EventTitle", "KING'S CHALLENGE", false);
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/EventDescription", "Pass 10 levels before the event ends to win the King's Prize", false);
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/halloween_bg_graphic");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/RewardsTitle", "You'll receive:", false);
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/RewardPreviewItems/RewardPopupItem(Clone)/RewardContainer/IconArrow");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/timer text", @"\d{1,3} Days Left", true);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVX);

			// Progress is lowered after the first announcement check and raised again before the
			// levels are played. This lets one test cover both the locked dialog and the playable
			// event.
			yield return Interact.UpdateProgress(18);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Wait.ObjectEnabled("UI/EventLevelNotReachedDialog/backbox_dialog_green");
			Check.TextMeshProEquals("UI/EventLevelNotReachedDialog/CCLabelBMFontv2", "Unlock the Event!", false);
			Check.TextMeshProEquals("UI/EventLevelNotReachedDialog/CCLabelBMFontv2_1 Static", "Pass level 18 to unlock this event!", false);
			Check.CheckEnabled("UI/EventLevelNotReachedDialog/CCBFile/Btn_Ok/button_go_up");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_eventLevelNotReachedX);

			yield return Interact.UpdateProgress(19);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo);
			// The first node's path has no suffix. The nine after it run from level icon_1 to
			// level icon_9, so a path with suffix n is node n+1.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
			//passing first level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing second level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing third level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing fourth level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// After four wins the start dialog is closed and the event map is left, so the
			// announcement can be checked again mid-event before play resumes.
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/backbox_dialog_green");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/EventTitle", "KING'S CHALLENGE", false);
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/EventDescription", "Pass 10 levels before the event ends to win the King's Prize", false);
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/halloween_bg_graphic");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/RewardsTitle", "You'll receive:", false);
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/RewardPreviewItems/RewardPopupItem(Clone)/RewardContainer/IconArrow");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/timer text", @"\d{1,3} Days Left", true);
			Check.CheckEnabled("UI/LTLEAnnouncementPopup/btn_x/Btn_X");
			Check.CheckEnabled("UI/LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo);
			yield return Wait.ObjectEnabled("UIMap/LTLEMap/LTLELevelScreen/Image"); // LevelSelectScreen

			// level icon_4 is the fifth node. Four levels were won above, so play resumes at the
			// first unplayed node.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_4/LTLELevelButton(Clone)");
			//passing fifth level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing sixth level with 1 star
			yield return StartLevel();
			// The one-star win on the sixth level, which sits at level icon_5. That node is what
			// the replay further down targets, once the announcement offers the three-star bonus.
			yield return Interact.CompleteLevelAfterSeconds(1);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing seventh level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing eighth level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing ninth level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			//passing tenth level
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// SAMPLING ------------------------
			yield return Wait.ObjectEnabled("UI/Darkener/BlackFade");
			// Bronze chest after the tenth win. Its reward popup must show a Counter object and an
			// OK label before the bonus announcement appears.
			yield return Wait.ObjectEnabled("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/box/TreasureChest_Holder (1)/Chest");
			Check.TextMeshProEquals("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim/CCLabelBMFontv2", "Claim", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/LayoutItemsTop/Title");
			Check.TextMeshProEquals("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT", false);
			yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/Counter");
			Check.TextMeshProEquals("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton/CCLabelBMFontv2", "OK");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/backbox_dialog_green");
			// The bonus announcement reuses the popup path, with the 3Star title and description
			// objects. Its Let's Go leads back to the level path for the replay.
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/EventTitle3Star", "BONUS PRIZE!", false);
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/EventDescription3Star", "Earn 3 Stars on all levels before the event ends to win the Royal Prize!", false);
			Check.CheckEnabled("UI/LTLEAnnouncementPopup/halloween_bg_graphic");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/RewardsTitle", "You'll receive:", false);
			yield return Wait.ObjectEnabled("UI/LTLEAnnouncementPopup/RewardPreviewItems/RewardPopupItem(Clone)/RewardContainer/IconEnchanter");
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/timer text", @"\d{1,3} Days Left", true);
			Check.TextMeshProEquals("UI/LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo/CCLabelBMFontv2", "Let's Go!");
			Check.CheckEnabled("UI/LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
			Check.CheckEnabled("UI/LTLEAnnouncementPopup/btn_x/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
			//replaying the level at level icon_5
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_5/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// SAMPLING ------------------------
			yield return Wait.ObjectEnabled("UI/Darkener/BlackFade");
			yield return Wait.ObjectEnabled("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/box/TreasureChest_Holder (1)/Chest");
			Check.TextMeshProEquals("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim/CCLabelBMFontv2", "Claim", false);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/LayoutItemsTop/Title");
			Check.TextMeshProEquals("UI/RewardPopup/PopupContents/LayoutItemsTop/Title", "YOU GOT", false);
			yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconEnchanter");
			Check.TextMeshProEquals("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton/CCLabelBMFontv2", "OK");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			// After leaving and reopening the event, the LTLECompletedDialog must show a resting
			// three-star chest. Its Let's Go still enters the event map, and a later open is
			// closed through its X.
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Wait.ObjectEnabled("UI/LTLECompletedDialog/backbox_dialog_green");
			Check.TextMeshProEquals("UI/LTLECompletedDialog/Header text - happy holidays", "KING'S CHALLENGE", false);
			Check.CheckEnabled("UI/LTLECompletedDialog/halloween_bg_graphic");
			Check.CheckEnabled("UI/LTLECompletedDialog/box resting 3 star/LTLE_PrizeBox_Resting_3stars/Chest");
			Check.TextMeshProEquals("UI/LTLECompletedDialog/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo/CCLabelBMFontv2", "Let's Go!");
			Check.CheckEnabled("UI/LTLECompletedDialog/btn_x/Btn_X/button_x");
			Check.CheckEnabled("UI/LTLECompletedDialog/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo/button_go_up");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/LTLECompletedDialog/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/LTLECompletedDialog/btn_x/Btn_X");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_KingsChallengeLTLE_C26152_check King's Challenge event announcement popup");
		}

		/// <summary>
		/// Checks the King's Challenge level screen: node objects, top bar, timer and pillow
		/// states, then the first win's animator states. After ResetGameEventProgress(649) it plays
		/// the levels one by one, and after each win it reopens the node it just played to see the
		/// start dialog. A final reset checks map and gameplay sounds and a pause-menu quit.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_KingsChallengeLTLE_C26153() // check King's Challenge event region screen
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventKingsChallenge();
			yield return Interact.UpdateProgress(19);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo);
			yield return Wait.ObjectEnabled("UIMap/LTLEMap/LTLELevelScreen/Image"); // LevelSelectScreen
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)");
			// prize box
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_3/LTLELevelButton(Clone)");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_4/LTLELevelButton(Clone)");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_5/LTLELevelButton(Clone)");
			// prize box
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_6/LTLELevelButton(Clone)");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_7/LTLELevelButton(Clone)");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_8/LTLELevelButton(Clone)");
			// prize box
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_9/LTLELevelButton(Clone)");

			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/LivesCounter/IconLife/LivesAmountLabel");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/GoldCounter/IconGold");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/CherriesCounter/IconCherry");
			Check.CheckEnabled("UI-BottomTopBar/MainMenuTopBar/TopBarContainer/Btn_Settings");
			Check.TextMeshProEquals("UIMap/LTLEMap/timer text", @"\d{1,3} Days Left", true);
			Check.CheckEnabled("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			// On a fresh start, the first node must show pillow_on and the other nine pillow_off.
			// After the first win the test waits for pillow_on on level icon_1 instead.
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)/NodeHolder/pillow_on");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_2/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_3/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_4/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_5/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_6/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_7/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_8/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			Check.CheckEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_9/LTLELevelButton(Clone)/NodeHolder/pillow_off");
			//SAMPLINGGarnish the level pass
			yield return Check.AnimatorStateStarted("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)", "Active_Resting");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			//FINALGarnish the level pass star + SAMPING the pillow state - on->off
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// Animator checks run in order: the first node's ' 3 gold stars awarded', then level
			// icon_1's stars at 'InitialState', then its node at 'Active_Resting'.
			yield return Check.AnimatorStateStarted("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)/gold stars/LevelStarsGold", "3 gold stars awarded", 30);
			yield return Check.AnimatorStateStarted("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)/yellow stars/LevelStars", "InitialState", 50);
			yield return Check.AnimatorStateStarted("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)", "Active_Resting", 20);
			yield return Wait.ObjectEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)/NodeHolder/pillow_on");
			//SAMPLINGRe-start the level for 1 star pass
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			// SAMPLING passing first level
			Interact.ResetGameEventProgress(649);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo);
			// Tries level icon_1 before the first level is played, through the IfPossible click.
			// Then the first node is played, reopened to show UI/StartLevel and closed.
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing second level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_2/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing third level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_3/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_2/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_2/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing fourth level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_4/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_3/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_3/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing fifth level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_5/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 2);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_4/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 2);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_4/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing sixth level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_6/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_5/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_5/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing seventh level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_7/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_6/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_6/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing eighth level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_8/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_7/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_7/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing ninth level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_9/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_8/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_8/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING passing tenth level
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_3/LTLELevelButton(Clone)");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_9/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_9/LTLELevelButton(Clone)");
			yield return Wait.ObjectEnabled("UI/StartLevel/backbox_dialog_green");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			// SAMPLING the popup when get 3 star
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");

			// A second reset with the same 649. This section only checks map_theme on the level
			// screen and gameplay1 once the level starts, then quits through the pause menu and
			// the failed screen's X.
			Interact.ResetGameEventProgress(649);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo);
			AsyncCheck.CheckSoundPlaying("map_theme");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
			yield return StartLevel();
			AsyncCheck.CheckSoundPlaying("gameplay1");
			yield return GameplayPauseQuiteClose(checkDialogAreYouSureNo: false);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_KingsChallengeLTLE_C26153_check King's Challenge event region screen");
		}

		/// <summary>
		/// Checks the King's Challenge chests. An auto-count run must bring the bronze chest with a
		/// Claim label, the chest_animation sound, and an IconArrow reward. After the Darkener is
		/// destroyed and the second prize box circle shows, replaying level icon_5 must bring the
		/// silver chest. A reset then runs EventProgression(10) and claims both chests in a row.
		/// </summary>
		[EditorResolution(750, 1334)]
		[UnityTest, Timeout(2000000)]
		public IEnumerator Events_OffPathEvents_KingsChallengeLTLE_C26156() // check King's Challenge event reward
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventKingsChallenge();
			yield return Interact.UpdateProgress(19);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo, 2);

			// First prize
			yield return EventProgression();
			// 1st prize box appears!
			yield return Wait.ObjectEnabled("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/box/TreasureChest_Holder (1)/Chest");
			Check.CheckEnabled("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			Check.TextMeshProEquals("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim/CCLabelBMFontv2", "Claim", false);
			// The sound waiter is created before the Claim click but yielded only after the
			// animator check. The sound check is thus already running while the click and the
			// animation happen. The same variable is reused for the silver chest.
			AbstractAsyncWaiter soundWaiter1;
			soundWaiter1 = AsyncCheck.CheckSoundPlaying("chest_animation", 20);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Check.AnimatorStateStarted("UI/PrizeBoxChestBronze", "LUC_PrizeBoxAnimAppear");
			yield return soundWaiter1;

			yield return Wait.ObjectEnabled("UI/RewardPopup/PopupContents/RewardRow0/RewardPopupItem(Clone)/RewardContainer/IconArrow");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/LTLEAnnouncementPopup/btn_x/Btn_X");
			// Waits for the Darkener to be destroyed before looking for the prize box circle on
			// the path. Level icon_5 is then tapped to replay the sixth node.
			yield return Wait.ObjectDestroyed("UI/Darkener");
			// Second prize box appears
			yield return Wait.ObjectEnabled("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/prize box circle_1/LTLE_PrizeBoxRewardCircle/prize_box", 60);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_5/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			// Second
			yield return Wait.ObjectEnabled("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/box/TreasureChest_Holder (1)/Chest", 30);
			yield return Wait.ObjectEnabled("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim", 30);
			soundWaiter1 = AsyncCheck.CheckSoundPlaying("chest_animation", 20);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Check.AnimatorStateStarted("UI/PrizeBoxChestSilver", "LUC_PrizeBoxAnimAppear");
			yield return soundWaiter1;
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");

			// Second prize
			Interact.ResetGameEventProgress(649);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLVLetsGo, 2);
			// An explicit count of 10 plays ten levels, all with three stars, because the one-star
			// sixth round happens only in auto-count mode. Both chests are therefore expected one
			// after the other.
			yield return EventProgression(10);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestBronze/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/PrizeBoxChestSilver/LUC_PrizeBox_Appear/BtnClaim/BtnClaim");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/RewardPopup/PopupContents/OnLetsGoButton/BtnOnLetsGoButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF", 2);
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_OffPathEvents_KingsChallengeLTLE_C26156_check King's Challenge event reward");
		}

		// CoreSystem
		[EditorResolution(750, 1334)]
		[Timeout(2000000)]
		public IEnumerator Events_CorePathEvents_SunshineStreakSunS_C60337() // check Sunshine Streak event valid levels
		{
			// Checks which wins count toward the Sunshine Streak while all three events run at
			// progress 51. After a Cloudy Climb win the popup must still read 'Pass this level to
			// start a streak!'. A map win of level 51 gives count 1. A Cloudy Climb failure and a
			// King's Challenge win and loss keep it at 1. A map win of level 52 gives 2, and a
			// later map loss of 51 leaves it at 2.
			yield return ResetState();
			Interact.ResetFPS();
			// All three events are started before UpdateProgress(51), so the mixed sequence below
			// can open each event's map button.
			StartEventSunshineStreak();
			StartEventCloudyClimb();
			StartEventKingsChallenge();
			yield return Interact.UpdateProgress(51);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn", 2);
			yield return Wait.ObjectEnabled("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode");
			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)/ActiveNode", 2);
			//press next to start the level and win, check the streaks : 0
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds(3, 5);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SunshineStreak");
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			yield return Wait.TextMeshProEquals("UI/StartLevel/StreakEventSpawnObject/StreakLevelText", "Pass this level to start a streak!");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StreakUI%/StreakEventPopup/Btn_X");

			//Start the level after the streak event level(51)
			yield return MapLevelClick(51); //GameObjectName="UIMap/MapUI/PathPool/EndlessMap0/CustomNode"
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0, 50);
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			yield return Wait.TextMeshProEquals("UI/StreakUI%/StreakEventPopup/Description", "Streak Count 1!"); // 1
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StreakUI%/StreakEventPopup/Btn_X");

			//Start and lose the event levels, check the streaks : remains the same
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SkinableCloudyClimb-SCC");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCannounceDialog/Gingerbread_Announcement(Clone)/PopupContents/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			yield return Interact.ObsoleteWaitClickAndDelay("GingerbreadCanvas(Clone)/EventMap/LevelNodes/Nodes/NodeIcon1/GingerbreadNode(Clone)");
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/PopupBacking/BGGreen/BgRed/btn_Play On/Btn_CB_PlayOn");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_GiveUp");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCareYouSurePopup/Gingerbread_AreYouSure(Clone)/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnOk);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/SCCresetProgressPopup/Gingerbread_PathReset(Clone)/TitleArea/Btn_X", 0, 50);

			yield return Interact.ObsoleteWaitClickAndDelay("UI-BottomTopBar/GingerbreadopUI(Clone)/BackButton");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SunshineStreak");
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			yield return Wait.TextMeshProEquals("UI/StreakUI%/StreakEventPopup/Description", "Streak Count 1!"); // still 1
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StreakUI%/StreakEventPopup/Btn_X");
			//Start and win the King's Challenge levels, check the streaks : remains the same
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds(3, 5);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0, 30);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SunshineStreak");
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			yield return Wait.TextMeshProEquals("UI/StreakUI%/StreakEventPopup/Description", "Streak Count 1!"); // still 1
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StreakUI%/StreakEventPopup/Btn_X");
			//Start and lose the King's Challenge levels, check the streaks : remains the same
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_KingsChallenge");
			yield return Interact.ObsoleteWaitClickAndDelay("UI/LTLEAnnouncementPopup/btn_LetsGo/Btn_LTLE_PrizeBox_LetsGo");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/pathway/LTLE_LevelSelectPathway_10Nodes/level icon_1/LTLELevelButton(Clone)");
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/LTLEMap/btn back/Btn_Back_SEGF");
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SunshineStreak");
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			yield return Wait.TextMeshProEquals("UI/StreakUI%/StreakEventPopup/Description", "Streak Count 1!"); // still 1
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StreakUI%/StreakEventPopup/Btn_X");

			//Start the level after the event level(52)
			yield return MapLevelClick(52); //GameObjectName="UIMap/MapUI/PathPool/EndlessMap0/LevelPath/level icon_1/LevelNodeRegularV2_Locked_Animation(Clone)"
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds(3,7);
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext, 0, 30);
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			// Called without yield, unlike the Wait.TextMeshProEquals calls in the rest of this
			// test. The text is checked once, right after the popup's backbox is enabled.
			Check.TextMeshProEquals("UI/StreakUI%/StreakEventPopup/Description", "Streak Count 2!"); // 1 + 1 = 2
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StreakUI%/StreakEventPopup/Btn_X");

			//Lose the level(51) start 2 streak
			yield return MapLevelClick(51);
			yield return StartLevel();
			yield return Interact.FailLevelAfterSeconds(5);
			yield return Interact.ObsoleteWaitClickAndDelay("UI/OutOfMovesEscalating/Button_X");
			yield return Interact.ObsoleteWaitClickAndDelay(btn_endFailedBtnX);
			yield return Interact.ObsoleteWaitClickAndDelay("UIMap/MapUI/EventButtons/Btn_SunshineStreak");
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			yield return Wait.TextMeshProEquals("UI/StreakUI%/StreakEventPopup/Description", "Streak Count 2!"); // still 2
			yield return Interact.ObsoleteWaitClickAndDelay("UI/StreakUI%/StreakEventPopup/Btn_X");

			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_CorePathEvents_SunshineStreakSunS_C60337_check Sunshine Streak event valid levels");
		}


		/// <summary>
		/// Starts only the Sunshine Streak, wins map level 51 and expects 'Streak Count 1!'. After
		/// Wait.Seconds(100) it runs a fixed series of inputs with no checks after them: booster
		/// clicks through four helpers, a pixel click, a percentage click, a scroll and a drag on
		/// the social screen's message list.
		/// </summary>
		[EditorResolution(750, 1334)]
		[Timeout(2000000)]
		public IEnumerator Events_CorePathEvents_SunshineStreakSunS_C60340()
		{
			yield return ResetState();
			Interact.ResetFPS();
			StartEventSunshineStreak();
			yield return Interact.UpdateProgress(51);

			//Start and win a level
			yield return MapLevelClick(51); //GameObjectName="UIMap/MapUI/PathPool/EndlessMap0/CustomNode"
			yield return StartLevel();
			yield return Interact.CompleteLevelAfterSeconds();
			yield return Interact.ObsoleteWaitClickAndDelay(btn_levelSuccessNext);
			yield return Wait.ObjectEnabled("UI/StreakUI%/StreakEventPopup/BackboxGreen");
			Check.TextMeshProEquals("UI/StreakUI%/StreakEventPopup/Description", "Streak Count 1!"); // 1

			yield return Wait.Seconds(100);

			//Set boosters
			Interact.Click("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			// One booster path goes through Click, WaitDelayAndClick, ObsoleteWaitClickAndDelay
			// and the IfPossible variant in that order. Only the first call is not yielded.
			yield return Interact.WaitDelayAndClick("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 1, 20);
			yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 2, 30);
			yield return Interact.ObsoleteWaitClickAndDelayIfPossible("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar", 2, 30);

			Interact.ClickPixels(521, 1287);
			Interact.ClickPercents(0.6949833f, 0.9649183f);
			yield return Interact.ScrollToPosition("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area", 0, 0, 1f);
			// The start and end points are equal (0.5, 0.5175295), so the drag begins and ends at
			// the same point of scroll_area.
			Interact.DragPercents("UIMainMenus/SocialScreen/Messages/MessageItems/scroll_area", 0.5f, 0.5175295f, 0.5f, 0.5175295f);
			yield return Wait.Seconds();
			// SAVE
			Interact.SaveFPS("Events_CorePathEvents_SunshineStreakSunS_C60340_check ");
		}

	}
}
