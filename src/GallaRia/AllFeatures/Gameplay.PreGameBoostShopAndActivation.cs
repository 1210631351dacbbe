/*
 * Drives the pre-game boost screens through UI tests that run as Unity coroutines. Each step
 * yields until the game reaches the awaited state. Each test first resets game state and the
 * frame-rate counter, then seeds booster counts, tutorial flags, gold and level progress through
 * Interact, and clicks through the start-level window by hierarchy paths. The three shop tests buy
 * one boost per slot and then expect the Shop to open on a second purchase; the two activation
 * tests start levels and await boost animations in a fixed sequence. Every test ends by waiting
 * one second and saving the frame-rate record under a name built from the test name and its
 * PURPOSE text.
 */
using System.Collections;
using GallaRia.AllFeatures;
using SyleRex.UITestTools;
using UITestTools = SyleRex.UITestTools;

namespace GallaRia.AllFeatures
{
	public partial class Gameplay : TestBase
    {
        /// <summary>
        /// All five tests carry this attribute set: a timeout, a 750 by 1334 editor resolution, and
        /// registration as a Unity coroutine test, which is why each method returns IEnumerator.
        /// </summary>
        [UITestTools.Timeout(2000000)]
        [UITestTools.EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostShop_PreGameBoosts_C23990()
        {
            //PURPOSE: check +3 Starting Moves PGB (text, pricing, purchasing flow)
            yield return ResetState();
            // ResetFPS comes after ResetState, so the frame-rate samples saved at the end cover
            // only this test's steps and not the reset.
            Interact.ResetFPS();
            
            //wipe player resources
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGB3Moves, true);
            // Gold equals the price the buy button is checked to show below (18), and nothing
            // refills it later. So one purchase can be paid for, and the second buy attempt
            // further down is expected to route to the Shop.
            Interact.SetGold(18);
            
            // Progress is set to the same level number that is then clicked on the map; every test
            // here keeps these two numbers equal.
            yield return Interact.UpdateProgress(10);
            yield return MapLevelClick(10);
            
            // Slot1 holds the +3 Moves tile, and its stock is zero, so this click opens the
            // Buy_boost_3moves dialog. The dialog's green backing is awaited before any of its
            // text is read.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Wait.ObjectEnabled("UI/Buy_boost_3moves/backbox_dialog_green");
            
            // Check calls are not yielded and read the UI at once, so they depend on the Wait
            // above having already seen the dialog enabled.
            Check.CheckEnabled("UI/Buy_boost_3moves/boost_+3moves");
            Check.TextMeshProEquals("UI/Buy_boost_3moves/CCLabelBMFontv2_1", "x3");
            Check.TextMeshProEquals("UI/Buy_boost_3moves/CCLabelBMFontv2", "Gives you 3 extra moves at the start of a level.");
            
            // The price label is read before the click, because the purchase closes the dialog.
            Check.TextMeshProEquals("UI/Buy_boost_3moves/btn refill/Btn_10_Gold/CCLabelBMFontv2", "18");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
            // After the purchase the start-level window is back in front, and both the tile's icon
            // background and its checkmark must appear, showing the bought boost is selected.
            yield return Wait.ObjectEnabled("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/boost_icon_bg");
            yield return Wait.ObjectEnabled("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/pgb_tile_checkmark");
            
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            
            // Check PGBs Updates amount correctly on second activation
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 0);
            yield return MapLevelClick(10); //Reopen window due to first bug
            // Stock was set to zero just before reopening, so the tile's count label must read
            // "+". This confirms the window picked up the new count instead of keeping the
            // purchased amount.
            yield return Wait.TextMeshProEquals("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)/CCLabelBMFontv2","+");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            // Gold was spent on the first purchase and not restored, so this buy click is expected
            // to open the Shop instead of completing; the Shop's title backing is awaited next.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");

            yield return Wait.ObjectEnabled("UI/ShopScreenModified/TitleArea/TitleBacking");
            Check.TextMeshProEquals("UI/ShopScreenModified/TitleArea/Title", "Shop");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/ShopScreenModified/TitleArea/Btn_X"); //close Shop
            
            // The closing order unwinds the stack opened above: Shop first, then the buy dialog
            // beneath it, then the start-level window.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/CCBFile/Btn_X"); //close Buy_boost_3moves
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose); //2nd close startLevel
            // Every test here pauses one second before SaveFPS.
            yield return Wait.Seconds(1);
            // The record name joins the test name with its PURPOSE text, so editing either changes
            // the string passed to SaveFPS.
            Interact.SaveFPS("Gameplay_Boosts_BoostShop_PreGameBoosts_C23990_check +3 Starting Moves PGB (text, pricing, purchasing flow)");
        }
        
        [UITestTools.Timeout(2000000)]
        [UITestTools.EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostShop_PreGameBoosts_C23991()
        {
            //PURPOSE: check Magic Wand PGB (text, pricing, purchasing flow) 
            yield return ResetState();
            Interact.ResetFPS();
            
            //wipe player resources
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 0);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGBMagicWand, true);
            // The price check below expects 15, matching this gold amount. This is the same
            // one-purchase setup as the +3 Moves test.
            Interact.SetGold(15);
            
            yield return Interact.UpdateProgress(15);
            yield return MapLevelClick(15);
            
            // PGBMagicWand is reached through the EnchanterWand tile in Slot2 and the
            // Buy_boost_enchanter dialog, so the paths and the Boost.Type name differ here.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return Wait.ObjectEnabled("UI/Buy_boost_enchanter/backbox_dialog_green");
            
            Check.CheckEnabled("UI/Buy_boost_enchanter/boost_arrow");
            Check.TextMeshProEquals("UI/Buy_boost_enchanter/CCLabelBMFontv2_1", "x3");
            Check.TextMeshProEquals("UI/Buy_boost_enchanter/CCLabelBMFontv2", "Enchants all charms!");
            
            Check.TextMeshProEquals("UI/Buy_boost_enchanter/btn refill/Btn_10_Gold/CCLabelBMFontv2", "15");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_enchanter/btn refill/Btn_10_Gold");
            // Unlike the +3 Moves test, only the checkmark is awaited after the purchase, not the
            // icon background.
            yield return Wait.ObjectEnabled("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)/pgb_tile_checkmark");
            
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            // Only this close passes an explicit 2f delay; the other close calls use the method's
            // default.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose, 2f);
            
            // Stock is reset to zero so the next tile click opens the buy dialog again. Unlike the
            // +3 Moves test, this one waits for no "+" label.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 0);
            yield return MapLevelClick(15);
            
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            // As in the first test, gold is now used up, so this click is expected to bring up the
            // Shop.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_enchanter/btn refill/Btn_10_Gold");

            yield return Wait.ObjectEnabled("UI/ShopScreenModified/TitleArea/TitleBacking");
            Check.TextMeshProEquals("UI/ShopScreenModified/TitleArea/Title", "Shop");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/ShopScreenModified/TitleArea/Btn_X"); //close Shop
            
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_enchanter/CCBFile/Btn_X"); //close Buy_boost_enchanter
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose); //2nd close startLevel

            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_Boosts_BoostShop_PreGameBoosts_C23991_check Magic Wand PGB (text, pricing, purchasing flow)");
        }
        
        
        [UITestTools.Timeout(2000000)]
        [UITestTools.EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostShop_PreGameBoosts_C23992()
        {
            //PURPOSE: check Arrow Volley PGB (text, pricing, purchasing flow) 
            yield return ResetState();
            Interact.ResetFPS();
            
            //wipe player resources
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 0);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGBArrowVolley, true);
            // Gold again equals the expected price label of 15, allowing one purchase only.
            Interact.SetGold(15);
            
            // Level 18 is also the level used by the activation runs later in this file.
            yield return Interact.UpdateProgress(18);
            yield return MapLevelClick(18);
            
            // Slot3 holds the Arrow Volley tile, which opens the Buy_boost_arrow_volley dialog
            // when stock is zero.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)");
            yield return Wait.ObjectEnabled("UI/Buy_boost_arrow_volley/backbox_dialog_green");
            
            Check.CheckEnabled("UI/Buy_boost_arrow_volley/boost_arrow_volley");
            Check.TextMeshProEquals("UI/Buy_boost_arrow_volley/CCLabelBMFontv2_1", "x3");
            Check.TextMeshProEquals("UI/Buy_boost_arrow_volley/CCLabelBMFontv2", "A volley of arrows clears charms, lights torches, and breaks obstacles!");
            
            Check.TextMeshProEquals("UI/Buy_boost_arrow_volley/btn refill/Btn_10_Gold/CCLabelBMFontv2", "15");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_arrow_volley/btn refill/Btn_10_Gold");
            // As in the wand test, the checkmark alone confirms the bought boost is selected.
            yield return Wait.ObjectEnabled("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)/pgb_tile_checkmark");
            
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose);
            
            // Emptying stock before reopening makes the tile click lead back into the buy dialog,
            // where the spent gold sends the flow to the Shop.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 0);
            yield return MapLevelClick(18);
            
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_arrow_volley/btn refill/Btn_10_Gold");

            yield return Wait.ObjectEnabled("UI/ShopScreenModified/TitleArea/TitleBacking");
            Check.TextMeshProEquals("UI/ShopScreenModified/TitleArea/Title", "Shop");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/ShopScreenModified/TitleArea/Btn_X"); //close Shop
            
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_arrow_volley/CCBFile/Btn_X"); //close Buy_boost_arrow_volley
            yield return Interact.ObsoleteWaitClickAndDelay(btn_startLevelClose); //2nd close startLevel

            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_Boosts_BoostShop_PreGameBoosts_C23992_check Arrow Volley PGB (text, pricing, purchasing flow)");
        }
        

        [UITestTools.Timeout(2000000)]
        [UITestTools.EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C25672()
        {
            //PURPOSE: check PGBs (Magic Wand, Arrow Volley, +3 Starting Moves) visible activations in prioritized order
            yield return ResetState();
            Interact.ResetFPS();
            
            // The tutorial flags for all three pre-game boosts are set before any level is opened,
            // so each round below can select any combination.
            yield return Interact.SetBoosterTutorial(Boost.Type.PGBArrowVolley, true);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGBMagicWand, true);
            yield return Interact.SetBoosterTutorial(Boost.Type.PGB3Moves, true);

            yield return Interact.UpdateProgress(18);
            // CenterCameraToLevel is not yielded and is called only in this test, before the first
            // map click.
            Interact.CenterCameraToLevel(18);
            // Each round gives a count of 2 only to the boosts it will select, so the tile clicks
            // pick owned boosts instead of opening buy dialogs. Arrow Volley has no stock in this
            // first round.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 2);
            
            yield return MapLevelClick(18);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");

            //Activate boosters
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            // The level starts only after btn_play and then btn_go; the boost animations are
            // awaited after both clicks.
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            // The animator checks are yielded one after another, so the wand's Cross Screen state
            // must start before the +3 Moves intro timeline is awaited. Each check has its own
            // timeout, 10f and 20f.
            yield return Check.AnimatorStateStarted("WandAnim(Clone)", "Cross Screen", 10f);
            yield return Check.AnimatorStateStarted("Boost_3Moves_Intro(Clone)", "Default Timeline", 20f);
            // The board animations must settle before GameplayPauseQuiteClose ends the round, so
            // the next MapLevelClick can reopen level 18.
            yield return Wait.GameFieldAnimationComplete(10);
            yield return GameplayPauseQuiteClose();
            
            // Counts are set to 2 again before each round, so a round does not depend on what the
            // previous one left. This round pairs Arrow Volley with +3 Moves.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 2);
            
            yield return MapLevelClick(18);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)");

            //Activate boosters
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            // Arrow's Intro is awaited before the +3 Moves intro, fixing their relative order.
            yield return Check.AnimatorStateStarted("Arrow(Clone)", "Intro", 10f);
            yield return Check.AnimatorStateStarted("Boost_3Moves_Intro(Clone)", "Default Timeline", 20f);
            yield return Wait.GameFieldAnimationComplete(10);
            yield return GameplayPauseQuiteClose();
            
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 2);
            
            yield return MapLevelClick(18);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)");
            
            //Activate boosters
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            // Wand and Arrow are selected together here, and the wand's state is required to start
            // first.
            yield return Check.AnimatorStateStarted("WandAnim(Clone)", "Cross Screen", 10f);
            yield return Check.AnimatorStateStarted("Arrow(Clone)", "Intro", 10f);
            yield return Wait.GameFieldAnimationComplete(10);
            yield return GameplayPauseQuiteClose();

            // The final round selects all three boosts and asserts the full order wand, arrow,
            // then +3 Moves, which the pairwise rounds above checked piece by piece.
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 2);
            
            yield return MapLevelClick(18);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)");

            //Activate boosters
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            yield return Check.AnimatorStateStarted("WandAnim(Clone)", "Cross Screen", 10f);
            yield return Check.AnimatorStateStarted("Arrow(Clone)", "Intro", 10f);
            yield return Check.AnimatorStateStarted("Boost_3Moves_Intro(Clone)", "Default Timeline", 20f);
            yield return Wait.GameFieldAnimationComplete(10);
            yield return GameplayPauseQuiteClose();
            
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C25672_check PGBs (Magic Wand, Arrow Volley, +3 Starting Moves) visible activations in prioritized order");
        }


        [UITestTools.Timeout(2000000)]
        [UITestTools.EditorResolution(750, 1334)]
        [UnityTest]
        public IEnumerator Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C23940()
        {
            //PURPOSE: check +3 Starting Moves PGB (prioritization, effect, visuals, purchasing additional moves after using
            yield return ResetState();
            Interact.ResetFPS();
            
            // +3 Moves gets the largest count because it is selected in most of the runs below.
            yield return Interact.SetBoostersAmount(Boost.Type.PGB3Moves, 4);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBMagicWand, 2);
            yield return Interact.SetBoostersAmount(Boost.Type.PGBArrowVolley, 2);
            // The Super Volley tutorial flag is the only one set to false in this file; it is set
            // before the Super Volley button is pressed in level 21.
            yield return Interact.SetBoosterTutorial(Boost.Type.IGBSuperVolley, false);
            // This is the same 18 gold as the +3 Moves price checked in the first test; it pays
            // for the buy step at the end of this test.
            Interact.SetGold(18);
            
            yield return Interact.UpdateProgress(21);
            yield return MapLevelClick(21);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");

            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            
            //activate Super Volley (checkRef 4)
            yield return Interact.ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley");
            // Super Volley is clicked first, then the +3 Moves intro is awaited, and the moves
            // counter must reach 22 at level 21.
            yield return Check.AnimatorStateStarted("Boost_3Moves_Intro(Clone)", "Default Timeline", 20f);
            // Wait is used rather than Check, so the counter may update some time after the intro
            // starts.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "22");
           
            yield return GameplayPauseQuiteClose();
            
            //close summary(check ref X.1)
            yield return Interact.UpdateProgress(18);
            yield return MapLevelClick(18);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot3/Btn_PreGameBoost_ArrowVolley(Clone)");

            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            yield return Check.AnimatorStateStarted("WandAnim(Clone)", "Cross Screen", 10f);
            yield return Check.AnimatorStateStarted("Arrow(Clone)", "Intro", 10f);
            // The sound check is started before the animator wait and yielded after it. Listening
            // for 3moves_boost (up to 30f) therefore overlaps the intro instead of starting once
            // it has begun.
            var soundCheck = AsyncCheck.CheckSoundPlaying("3moves_boost", 30f);
            yield return Check.AnimatorStateStarted("Boost_3Moves_Intro(Clone)", "Default Timeline", 20f);
            yield return soundCheck;
            // 19 is the moves count awaited at level 18 in this and each of the three runs below.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "19");
            yield return GameplayPauseQuiteClose();
            
            //check vert (X.7)
            yield return MapLevelClick(18);
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "19");
            // After Retry, the next clicks go straight to the start-level tile with no
            // MapLevelClick, so the flow relies on retry leaving that window open.
            yield return GameplayPauseQuiteRetry();
            
            //disable Booster (check ref 1.2)
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "19");
            yield return GameplayPauseQuiteRetry();

            //buy Booster (check C81002 ref 1.3)
            yield return Interact.ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot1/Btn_PreGameBoost_3Moves(Clone)");
            // This buy click is the only purchase in this test, paid from the 18 gold set at the
            // start, before the level is played again.
            yield return Interact.ObsoleteWaitClickAndDelay("UI/Buy_boost_3moves/btn refill/Btn_10_Gold");
            yield return Interact.ObsoleteWaitClickAndDelay(btn_play);
            yield return Interact.ObsoleteWaitClickAndDelay(btn_go);
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/moves/MovesCount/moves number", "19");
            // The last run ends with Close rather than Retry, leaving the level before the closing
            // pause.
            yield return GameplayPauseQuiteClose();
            
            yield return Wait.Seconds(1);
            Interact.SaveFPS("Gameplay_Boosts_BoostInGameActivation_PreGameBoosts_C23940_check +3 Starting Moves PGB (prioritization, effect, visuals, purchasing additional moves after using");
        }
    }
}
