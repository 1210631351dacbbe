/*
 * Unity play-mode tests that belong to the partial Gameplay test class and drive the game UI by
 * scene-hierarchy paths, to check when in-game boosts first appear and how they are bought. Each
 * test starts from ResetState and ResetFPS, seeds boost counts, gold or level progress through
 * Interact helpers, then opens a map level and starts it. The two FTUE tests check that a boost
 * button is disabled on an early level. They then walk the two-step tutorial on the boost's unlock
 * level, use the boost, finish the level and expect the button to be enabled on the next level.
 * The four shop tests open a boost's buy dialog with zero stock, check its texts and price, buy
 * once, then empty the stock again so the next buy tap is expected to open the shop screen. Every
 * test ends by leaving the level, waiting one second and saving the FPS record under a label that
 * begins with the test's own name.
 */
namespace GallaRia.AllFeatures
{
	using System;
	using System.Collections;
	using UnityEngine;
	using SyleRex.UITestTools;

	public partial class Gameplay : TestBase
	{
		/// <summary>
		/// Every test in this file carries the same three attributes, so all of them run with the
		/// same timeout and the same 750 by 1334 editor resolution.
		/// </summary>
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		[UnityTest]
		public IEnumerator Gameplay_Boosts_FTUE_InGameBoosts_C23961()
		{
			// The reset runs first so that the seeded values below are not mixed with state left
			// over from an earlier test.
			yield return ResetState();
			Interact.ResetFPS();
			// Two charges are granted and the tutorial flag is cleared before any level starts.
			// This way the tutorial on level 24 is expected to show, and the boost has charges to
			// spend there.
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 2);
			yield return Interact.SetBoosterTutorial(Boost.Type.IGBSuperCharmStar, false);
			// Progress 10 with level 9 opened gives a level below the unlock level, so the boost
			// button there is expected to be disabled.
			yield return Interact.UpdateProgress(10);
			yield return MapLevelClick(9);
			yield return StartLevel();
			Check.IsDisable(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			// The same exit call closes the level at every exit point in this file, which returns
			// control to the map before progress is moved on.
			yield return GameplayPauseQuiteClose(true, true);
			yield return Interact.UpdateProgress(24);
			// The camera is centred on level 24 before the click, so the map button for that level
			// can be reached by its path.
			Interact.CenterCameraToLevel(24);
			yield return MapLevelClick(24);
			yield return StartLevel();
			// The tutorial clone named 24_1 is waited for, not just checked, because it appears
			// only after the level has loaded. The Check calls that follow are not yielded and
			// rely on these waits having passed.
			yield return Wait.ObjectEnabled(@"UITutorial/24_1(Clone)/CCBFile/24_1_content/overlay_square", 20F, false);
			yield return Wait.ObjectEnabled(@"UITutorial/24_1(Clone)/CCBFile/24_1_content/speech bubble/SpeechBubble/avatar_king", 20F, false);
			Check.CheckEnabled(@"UITutorial/24_1(Clone)/CCBFile/24_1_content/CCBFile/FtfPointingHandAnim/arrow_ftf", true);
			Check.CheckEnabled(@"UITutorial/24_1(Clone)/CCBFile/24_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge", true);
			// The first tutorial step must show this exact text before the boost button is tapped.
			// Any change to the game's wording breaks the test here.
			yield return Wait.TextMeshProEquals(@"UITutorial/24_1(Clone)/CCBFile/24_1_content/CCLabelBMFontv2", "The Super Charm Star enchants all charms of the same color! Try it!");
			// Tapping the boost advances the tutorial from clone 24_1 to clone 24_2, whose
			// overlay, avatar, text and arrow are then awaited in turn.
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Wait.ObjectEnabled(@"UITutorial/24_2(Clone)/CCBFile/24_2_content/overlay_square", 20F, false);
			yield return Wait.ObjectEnabled(@"UITutorial/24_2(Clone)/CCBFile/24_2_content/speech bubble/SpeechBubble/avatar_king", 20F, false);
			Check.CheckEnabled(@"UITutorial/24_2(Clone)/CCBFile/24_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
			yield return Wait.TextMeshProEquals(@"UITutorial/24_2(Clone)/CCBFile/24_2_content/CCLabelBMFontv2", "Select a charm!");
			yield return Wait.ObjectEnabled(@"UITutorial/24_2(Clone)/CCBFile/24_2_content/CCBFile/FtfPointingHandAnim/arrow_ftf", 20F, false);
			// The boost is applied with the two arguments passed straight to the helper, after the
			// arrow of the second step has appeared.
			yield return Interact.ApplyIGBSuperCharmStar(3, 6);
			// The level is completed and its chest claimed, which brings the flow back to the map
			// so that level 25 can be opened.
			yield return GameplayCompleteLevelMap();
			yield return ClaimLUCChest();
			yield return MapLevelClick(25);
			yield return StartLevel();
			// On the level after the unlock level, the button is expected to be enabled. Together
			// with the disabled check on level 9, this brackets the first level where the boost is
			// available.
			Check.IsEnable(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return GameplayPauseQuiteClose(true, true);
			yield return Wait.Seconds(1F);
			// The label joins the test name with a description of what was checked, so each saved
			// FPS record can be matched to its test.
			Interact.SaveFPS("Gameplay_Boosts_FTUE_InGameBoosts_C23961_check the Super Charm Star IGB is first made available in the level 24 specified for its introduction event");
		}

		/// <summary>
		/// This test follows the same path as the Super Charm Star test, but for the Charm Bomb,
		/// with unlock level 28 and tutorial clones 28_1 and 28_2.
		/// </summary>
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		[UnityTest]
		public IEnumerator Gameplay_Boosts_FTUE_InGameBoosts_C23964()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.SetBoostersAmount(Boost.Type.IGBCharmBomb, 2);
			yield return Interact.SetBoosterTutorial(Boost.Type.IGBCharmBomb, false);
			yield return Interact.UpdateProgress(10);
			yield return MapLevelClick(9);
			yield return StartLevel();
			// As in the test above, level 9 sits below the unlock level, so the Charm Bomb button
			// is expected to be disabled there.
			Check.IsDisable(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb");
			yield return GameplayPauseQuiteClose(true, true);
			yield return Interact.UpdateProgress(28);
			Interact.CenterCameraToLevel(28);
			yield return MapLevelClick(28);
			yield return StartLevel();
			yield return Wait.ObjectEnabled(@"UITutorial/28_1(Clone)/CCBFile/28_1_content/overlay_square", 20F, false);
			yield return Wait.ObjectEnabled(@"UITutorial/28_1(Clone)/CCBFile/28_1_content/speech bubble/SpeechBubble/avatar_king", 20F, false);
			Check.CheckEnabled(@"UITutorial/28_1(Clone)/CCBFile/28_1_content/CCBFile/FtfPointingHandAnim/arrow_ftf", true);
			Check.CheckEnabled(@"UITutorial/28_1(Clone)/CCBFile/28_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
			yield return Wait.TextMeshProEquals(@"UITutorial/28_1(Clone)/CCBFile/28_1_content/CCLabelBMFontv2", "The Charm Bomb collects all charms of the same color. Try it!");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb");
			yield return Wait.ObjectEnabled(@"UITutorial/28_2(Clone)/CCBFile/28_2_content/overlay_square", 20F, false);
			yield return Wait.ObjectEnabled(@"UITutorial/28_2(Clone)/CCBFile/28_2_content/speech bubble/SpeechBubble/avatar_king", 20F, false);
			Check.CheckEnabled(@"UITutorial/28_2(Clone)/CCBFile/28_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge_1", true);
			yield return Wait.TextMeshProEquals(@"UITutorial/28_2(Clone)/CCBFile/28_2_content/CCLabelBMFontv2", "Select a charm!");
			yield return Wait.ObjectEnabled(@"UITutorial/28_2(Clone)/CCBFile/28_2_content/CCBFile/FtfPointingHandAnim/arrow_ftf", 20F, false);
			// Using the boost during the tutorial is what allows the level to be completed
			// afterwards through GameplayCompleteLevelMap.
			yield return Interact.ApplyIGBCharmBomb(3, 3);
			yield return GameplayCompleteLevelMap();
			yield return ClaimLUCChest();
			yield return MapLevelClick(29);
			yield return StartLevel();
			Check.IsEnable(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb");
			// Unlike the Super Charm Star test, this one also taps and uses the boost again on
			// level 29. This checks that it can still be used outside the tutorial, with one of
			// the two granted charges.
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb");
			yield return Interact.ApplyIGBCharmBomb(3, 4);
			yield return GameplayPauseQuiteClose(true, true);
			yield return Wait.Seconds(1F);
			Interact.SaveFPS("Gameplay_Boosts_FTUE_InGameBoosts_C23964_check the Charm Bomb IGB is first made available in the level 28 specified for its introduction event");
		}

		/// <summary>
		/// The buy dialog must show a pack of 3 arrows priced at 12. The gold set below equals that
		/// price, so a single purchase is expected to raise the button counter from 0 to 3.
		/// </summary>
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		[UnityTest]
		public IEnumerator Gameplay_Boosts_BoostShop_InGameBoosts_C23986()
		{
			yield return ResetState();
			Interact.ResetFPS();
			// Stock 0 makes the boost tap open the buy dialog instead of using a charge, and gold
			// 12 matches the price checked on the dialog's button.
			yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 0);
			Interact.SetGold(12);
			yield return Interact.UpdateProgress(12);
			yield return MapLevelClick(12);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
			yield return Wait.ObjectEnabled(@"UI/Buy_boost_arrow/backbox_dialog_green", 20F, false);
			Check.CheckEnabled(@"UI/Buy_boost_arrow/boost_arrow", true);
			// These Check calls run in the same frame as the wait on the dialog background, so
			// every label is expected to be filled in by the time that background is enabled.
			Check.TextMeshProEquals(@"UI/Buy_boost_arrow/CCLabelBMFontv2_1", "x3");
			Check.TextMeshProEquals(@"UI/Buy_boost_arrow/CCLabelBMFontv2", "Clears charms, lights torches, breaks obstacles and more! ");
			Check.TextMeshProEquals(@"UI/Buy_boost_arrow/btn refill/Btn_10_Gold/CCLabelBMFontv2", "12");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_arrow/btn refill/Btn_10_Gold");
			// The counter on the boost button is awaited as text. "3" here matches the x3 pack
			// size on the dialog.
			yield return Wait.TextMeshProEquals(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow/CCLabelBMFontv2", "3");
			// The stock is emptied again so the next tap reopens the buy dialog. Because the gold
			// given matched one price, this second buy tap is expected to open the shop screen.
			yield return Interact.SetBoostersAmount(Boost.Type.IGBArrow, 0);
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_arrow/btn refill/Btn_10_Gold");
			yield return Wait.TextMeshProEquals(@"UI/ShopScreenModified/TitleArea/Title", "Shop");
			// The shop is closed first and then the buy dialog beneath it, since the buy dialog is
			// still open when the shop appears.
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/ShopScreenModified/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_arrow/CCBFile/Btn_X");
			yield return GameplayPauseQuiteClose(true, true);
			yield return Wait.Seconds(1F);
			Interact.SaveFPS("Gameplay_Boosts_BoostShop_InGameBoosts_C23986_check Arrow IGB (text, pricing, purchasing flow)");
		}

		/// <summary>
		/// This test works the same way for the Super Charm Star on level 24: a pack of 2 priced at
		/// 16, with gold 16 so that exactly one purchase fits the test's expectation.
		/// </summary>
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		[UnityTest]
		public IEnumerator Gameplay_Boosts_BoostShop_InGameBoosts_C23987()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 0);
			Interact.SetGold(16);
			yield return Interact.UpdateProgress(24);
			yield return MapLevelClick(24);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Wait.ObjectEnabled(@"UI/Buy_boost_SuperCharmStar/backbox_dialog_green", 20F, false);
			Check.CheckEnabled(@"UI/Buy_boost_SuperCharmStar/buy_boost_super_charm_star", true);
			Check.TextMeshProEquals(@"UI/Buy_boost_SuperCharmStar/CCLabelBMFontv2_1", "x2");
			Check.TextMeshProEquals(@"UI/Buy_boost_SuperCharmStar/CCLabelBMFontv2", "Enchants all charms of the same color!");
			Check.TextMeshProEquals(@"UI/Buy_boost_SuperCharmStar/btn refill/Btn_10_Gold/CCLabelBMFontv2", "16");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_SuperCharmStar/btn refill/Btn_10_Gold");
			// The counter is expected to read "2", matching the x2 pack size shown on the dialog.
			yield return Wait.TextMeshProEquals(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar/CCLabelBMFontv2", "2");
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 0);
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_SuperCharmStar/btn refill/Btn_10_Gold");
			yield return Wait.TextMeshProEquals(@"UI/ShopScreenModified/TitleArea/Title", "Shop");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/ShopScreenModified/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_SuperCharmStar/CCBFile/Btn_X");
			yield return GameplayPauseQuiteClose(true, true);
			yield return Wait.Seconds(1F);
			Interact.SaveFPS("Gameplay_Boosts_BoostShop_InGameBoosts_C23987_check Super Charm Star IGBs (text, pricing, purchasing flow)");
		}

		/// <summary>
		/// This test works the same way for the Charm Bomb on level 28: a pack of 1 priced at 15,
		/// with gold set to 15.
		/// </summary>
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		[UnityTest]
		public IEnumerator Gameplay_Boosts_BoostShop_InGameBoosts_C23988()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.SetBoostersAmount(Boost.Type.IGBCharmBomb, 0);
			Interact.SetGold(15);
			yield return Interact.UpdateProgress(28);
			yield return MapLevelClick(28);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb");
			yield return Wait.ObjectEnabled(@"UI/Buy_boost_CharmBomb/backbox_dialog_green", 20F, false);
			Check.CheckEnabled(@"UI/Buy_boost_CharmBomb/buy_boost_charm_bomb", true);
			// The Charm Bomb pack holds a single charge, so after the purchase the button counter
			// is expected to read "1".
			Check.TextMeshProEquals(@"UI/Buy_boost_CharmBomb/CCLabelBMFontv2_1", "x1");
			Check.TextMeshProEquals(@"UI/Buy_boost_CharmBomb/CCLabelBMFontv2", "Collects all charms of the same color!");
			Check.TextMeshProEquals(@"UI/Buy_boost_CharmBomb/btn refill/Btn_10_Gold/CCLabelBMFontv2", "15");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_CharmBomb/btn refill/Btn_10_Gold");
			yield return Wait.TextMeshProEquals(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb/CCLabelBMFontv2", "1");
			yield return Interact.SetBoostersAmount(Boost.Type.IGBCharmBomb, 0);
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_CharmBomb");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_CharmBomb/btn refill/Btn_10_Gold");
			// Here the shop's title backing is waited for and the title is then checked at once.
			// The two tests above wait on the title text itself instead.
			yield return Wait.ObjectEnabled(@"UI/ShopScreenModified/TitleArea/TitleBacking", 20F, false);
			Check.TextMeshProEquals(@"UI/ShopScreenModified/TitleArea/Title", "Shop");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/ShopScreenModified/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_CharmBomb/CCBFile/Btn_X");
			yield return GameplayPauseQuiteClose(true, true);
			yield return Wait.Seconds(1F);
			Interact.SaveFPS("Gameplay_Boosts_BoostShop_InGameBoosts_C23988_check Charm Bomb IGBs (text, pricing, purchasing flow)");
		}

		/// <summary>
		/// This test works the same way for the Super Volley on level 21. Its buy dialog lives
		/// under the Buy_boost_SuperArrowVolley path, while the button stays Btn_Boost_SuperVolley.
		/// </summary>
		[Timeout(2000000)]
		[EditorResolution(750, 1334)]
		[UnityTest]
		public IEnumerator Gameplay_Boosts_BoostShop_InGameBoosts_C23989()
		{
			yield return ResetState();
			Interact.ResetFPS();
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperVolley, 0);
			// Gold 16 equals the price the dialog's buy button must show, following the same rule
			// as the other shop tests.
			Interact.SetGold(16);
			yield return Interact.UpdateProgress(21);
			yield return MapLevelClick(21);
			yield return StartLevel();
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley");
			yield return Wait.ObjectEnabled(@"UI/Buy_boost_SuperArrowVolley/backbox_dialog_green", 20F, false);
			Check.CheckEnabled(@"UI/Buy_boost_SuperArrowVolley/buy_boost_super_charm_star", true);
			Check.TextMeshProEquals(@"UI/Buy_boost_SuperArrowVolley/CCLabelBMFontv2_1", "x2");
			Check.TextMeshProEquals(@"UI/Buy_boost_SuperArrowVolley/CCLabelBMFontv2", "Shoots FIVE arrows at your command!");
			Check.TextMeshProEquals(@"UI/Buy_boost_SuperArrowVolley/btn refill/Btn_10_Gold/CCLabelBMFontv2", "16");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_SuperArrowVolley/btn refill/Btn_10_Gold");
			// The counter is expected to read "2", matching the x2 pack size checked on the
			// dialog.
			yield return Wait.TextMeshProEquals(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley/CCLabelBMFontv2", "2");
			yield return Interact.SetBoostersAmount(Boost.Type.IGBSuperVolley, 0);
			yield return Interact.ObsoleteWaitClickAndDelay(@"UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_SuperArrowVolley/btn refill/Btn_10_Gold");
			// As in the Charm Bomb test, the title backing signals that the shop is open before
			// its title text is checked.
			yield return Wait.ObjectEnabled(@"UI/ShopScreenModified/TitleArea/TitleBacking", 20F, false);
			Check.TextMeshProEquals(@"UI/ShopScreenModified/TitleArea/Title", "Shop");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/ShopScreenModified/TitleArea/Btn_X");
			yield return Interact.ObsoleteWaitClickAndDelay(@"UI/Buy_boost_SuperArrowVolley/CCBFile/Btn_X");
			yield return GameplayPauseQuiteClose(true, true);
			yield return Wait.Seconds(1F);
			Interact.SaveFPS("Gameplay_Boosts_BoostShop_InGameBoosts_C23989_check Super Volley IGBs (text, pricing, purchasing flow)");
		}
	}
}
