using System.Collections;
using SyleRex.UITestTools;
using UnityEngine;
using System;

namespace GallaRia.AllFeatures
{
    /// <summary>
    /// Each test starts from ResetState and ends its levels through GameplayPauseQuiteClose, so the
    /// next level start or test begins from the map. Cell coordinates and slot paths are only valid
    /// for the random seed set before each level.
    /// </summary>
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// NUnit reads Timeout in milliseconds: 2000000 ms is 2000 s, about 33 minutes per test.
        /// The resolution is the same for every test in this class.
        /// </summary>
        [UnityTest, Timeout( 2000000 ), EditorResolution( 750, 1334 )]
        public IEnumerator Gameplay_CoreGameplay_MatchingAndMatchTypes_C26314()
        {
            // BEJ-11168
            // -----------------------
            // check piece's SFX on swap, match, and landing.
            // -----------------------
            // cases (from videos in test-section)
            // level #6 matches only done by swapping
            // level #34 matches only done by falling
            // level #112, #9 uses "THREE_OR_MORE_TARGET_BLOCKS" group to destroy target blocks
            // level #9 includes match of "L", "T" and "cross"
            // 
            // Just simple check. Not uses MatchMap2Draws.

            yield return ResetState();
            // FPS is collected from here until SaveFPS at the end, and stored under that label.
            Interact.ResetFPS();
            // Progress is raised to 10 so levels 6, 9 and 10, which these tests open, can be
            // reached from the map.
            yield return Interact.UpdateProgress( 10, Interact.UpdateProgressClass.ScoreCreationType.Random );
            Interact.ReplaceGameAssistant();
            // The seed is set after the random progress scores are created and before the level
            // starts, so it fixes the board. The swipe cells and expected sounds below depend on
            // seed 100.
            Check.SetRandomSeed( 100 );

            yield return MapLevelClick( 6 );
            yield return StartLevel();

            // One waiter is needed per sound that must be heard from the same move. The cascade
            // below uses all five.
            AbstractAsyncWaiter soundWaiter1;
            AbstractAsyncWaiter soundWaiter2;
            AbstractAsyncWaiter soundWaiter3;
            AbstractAsyncWaiter soundWaiter4;
            AbstractAsyncWaiter soundWaiter5;

            // Level #6 matches only done by swapping
            soundWaiter1 = AsyncCheck.CheckSoundPlaying( "pieces_swap", 5 );
            // The waiter is created before the swipe so the sound cannot play before anyone
            // listens. Every check below follows this order: start the waiter, act, then yield it.
            yield return Interact.SwipeCell( 3, 8, Interact.SwipeCellClass.SwipeDirection.Right );
            yield return soundWaiter1;

            soundWaiter1 = AsyncCheck.CheckSoundPlaying( "match", 5 );
            // The same waiter variable is reused. The previous one must already be yielded before
            // it is overwritten.
            yield return Interact.SwipeCell( 4, 7, Interact.SwipeCellClass.SwipeDirection.Right );
            yield return soundWaiter1;

            soundWaiter1 = AsyncCheck.CheckSoundPlaying( "match", 5 );
            soundWaiter2 = AsyncCheck.CheckSoundPlaying( "match_target_increment_1", 5 );
            // This one move must give both a plain match sound and the first target increment, so
            // both waiters start before it.
            yield return Interact.SwipeCell( 4, 7, Interact.SwipeCellClass.SwipeDirection.Top );
            yield return soundWaiter2;
            yield return soundWaiter1;

            // level #34 matches only done by falling
            yield return Interact.SwipeCell( 5, 6, Interact.SwipeCellClass.SwipeDirection.Right, true );
            // Fast piece's matching is weird for test.
            // It is better not to use any waiters there
            // But also not good idea to use delay.
            soundWaiter1 = AsyncCheck.CheckSoundPlaying( "match_target_increment_1", 10 );
            // The five increment sounds are expected from a single swipe, one per target piece the
            // falling chain clears.
            soundWaiter2 = AsyncCheck.CheckSoundPlaying( "match_target_increment_2", 10 );
            soundWaiter3 = AsyncCheck.CheckSoundPlaying( "match_target_increment_3", 10 );
            soundWaiter4 = AsyncCheck.CheckSoundPlaying( "match_target_increment_4", 10 );
            // The fifth increment comes last in the chain, so it gets a limit of 20 instead of 10.
            // It is yielded first; the others have normally finished by then.
            soundWaiter5 = AsyncCheck.CheckSoundPlaying( "match_target_increment_5", 20 );
            yield return Interact.SwipeCell( 4, 5, Interact.SwipeCellClass.SwipeDirection.Top );
            yield return soundWaiter5;
            yield return soundWaiter4;  
            yield return soundWaiter3;  
            yield return soundWaiter2;  
            yield return soundWaiter1;

            // This ends level 6 here, so the falling part runs on the board this level left.
            yield return GameplayPauseQuiteClose( true, true ); //it's also editor's GaP, as we have use the same GaP in all these tests (now)

            yield return Wait.Seconds( 1 ); //Let sound be readed by Unity
            Interact.SaveFPS( "Gameplay_CoreGameplay_MatchingAndMatchTypes_C26314_check piece's SFX on swap, match, and landing." );
        }

        [UnityTest, Timeout( 2000000 ), EditorResolution( 750, 1334 )]
        public IEnumerator Gameplay_CoreGameplay_MatchHint_C23968()
        {
            // BEJ-4517 "Hint"
            // BEJ-222 "Match Hints"
            // BEJ-233 (Board) & BEJ-234 (Table) - technical part

            // TEST CASE STEPS:
            // 1. Start level (with visible hints)
            // 2. Make some moves with creative card combinations by using card's combination cases with less moves available
            // 3. Look at hint available in the remaining card combination
            // 4. Let's "freeze" game by not doing moves in the next 7 seconds
            // 5. Check screenshot made 7 seconds later, which closes test (hint for matching piece should be visible)

            yield return ResetState();
            Interact.ResetFPS();
            // Progress of 10 makes level 10 reachable for this test.
            yield return Interact.UpdateProgress( 10, Interact.UpdateProgressClass.ScoreCreationType.Random );
            Interact.ReplaceGameAssistant();
            // Slot_1x4, Slot_1x3 and Slot_0x2 are the hint pieces only for seed 100 on level 10.
            Check.SetRandomSeed( 100 );

            yield return MapLevelClick( 10 );
            yield return StartLevel();

            // These three waiters are reused for three rounds, one per group of pieces the hint
            // flashes at once.
            AbstractAsyncWaiter[] hintWaiters = new AbstractAsyncWaiter[3];

            // STEP 2/3/4
            // a) step - check "free" moving

            hintWaiters[0] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_1x4/SimpleChipPurple", "Flashing", 10 );
            hintWaiters[1] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_1x3/SimpleChipPurple", "Flashing", 10 );
            hintWaiters[2] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_0x2/SimpleChipPurple", "Flashing", 10 );
            for ( int i = hintWaiters.Length - 1; i >= 0; i-- )//Some sync magic with opened animator
            {
                yield return hintWaiters[ i ];
            }

            // STEP 2
            // Make some moves with creative card combinations by using card's combination cases with less moves available
            yield return Interact.SwipeCell( 1, 1, Interact.SwipeCellClass.SwipeDirection.Right, true );
            // STEP 3
            hintWaiters[0] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_1x4/SimpleChipPurple", "Flashing", 10 );
            hintWaiters[1] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_1x3/SimpleChipPurple", "Flashing", 10 );
            hintWaiters[2] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_0x2/SimpleChipPurple", "Flashing", 10 );
            yield return hintWaiters[2];
            yield return hintWaiters[1];
            yield return hintWaiters[0];

            yield return Interact.SwipeCell( 1, 3, Interact.SwipeCellClass.SwipeDirection.Right, true );
            // Swipe was done but still we may have some more steps to make
            // Looks like we should ignore for now
            // Test case description has only one step

            hintWaiters[0] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_1x5/Chip_Blue", "Flashing", 10 );
            hintWaiters[1] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_0x6/SimpleChipBlue", "Flashing", 10 );
            hintWaiters[2] = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_1x7/Chip_Blue", "Flashing", 10 );
            for ( int i = hintWaiters.Length - 1; i >= 0; i-- )
            {
                yield return hintWaiters[ i ];
            }

            yield return GameplayPauseQuiteClose( true, true ); //it's also editor's GaP, as we have use the same GaP in all these tests (now)

            yield return Wait.Seconds( 1 ); //Let sound be readed by Unity
            Interact.SaveFPS( "Gameplay_CoreGameplay_MatchHint_C23968_check a hint occur after about 7 seconds of inactivity." );
        }

        [UnityTest, Timeout( 2000000 ), EditorResolution( 750, 1334 )]
        [Ignore( "Level changed" )]
        public IEnumerator Gameplay_CoreGameplay_Shuffling_C23977 ()
        {
            // BEJ-4885
            // BEJ-4887 Core Gameplay
            // check Shuffling anamations and immovable objects after shuffling
            yield return ResetState();
            Interact.ResetFPS();
            // Progress of 999 covers every level this test visits: 96, 21, 115, 225, 355, 595 and
            // 999.
            yield return Interact.UpdateProgress( 999, Interact.UpdateProgressClass.ScoreCreationType.Random );
            Interact.ReplaceGameAssistant();
            // The five swipes below leave the board with no possible move only under seed 16 on
            // level 96.
            Check.SetRandomSeed( 16 );

            yield return Interact.MoveCameraToLevel( 96 );
            yield return StartLevel();

            // The level needs time to settle before the first swipe is sent.
            yield return Wait.Seconds( 3 );
            yield return Interact.SwipeCell( 4, 1, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 3, 2, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 3, 2, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 6, 1, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 5, 1, Interact.SwipeCellClass.SwipeDirection.Top, true );

            AbstractAsyncWaiter waiter1;
            AbstractAsyncWaiter waiter2;
            AbstractAsyncWaiter waiter3;

            // The trigger for the next swipe
            waiter1 = AsyncWait.StartWaitingForUnityAnimation( "UI/NoMatchesText", "IntroOutro-Outro" );
            waiter2 = AsyncWait.StartWaitingForUnityAnimation( "UI/NoMatchesText", "IntroOutro-Intro" );
            // This swipe is sent with false and no delay, unlike the earlier ones. The waiters
            // above must already be listening by then.
            yield return Interact.SwipeCell( 4, 1, Interact.SwipeCellClass.SwipeDirection.Top, false, 0f );
            yield return waiter2;
            yield return waiter1;

            //"ShuffleSmokeBurst" VFX shown
            yield return Check.AnimatorStateStarted( "ShuffleSmokeBurst(Clone)", "Default Timeline", 5f );

            // Wait for all symbols animated, so Ok again!
            // Except for immovable ones
            waiter1 = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_1x3/Chip_Blue", "Flashing" );
            waiter2 = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_0x4/Chip_Blue", "Flashing" );
            waiter3 = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_0x5/Chip_Blue", "Flashing" );
            yield return waiter3;
            yield return waiter2;
            yield return waiter1;

            // These pieces must still be enabled in their slots after the shuffle.
            Check.CheckEnabled( "Slots/Slot_1x7/SimpleChipYellow", true );
            Check.CheckEnabled( "Slots/Slot_2x7/SimpleChipBlue", true );
            Check.CheckEnabled( "Slots/Slot_3x7/SimpleChipWhite", true );
            Check.CheckEnabled( "Slots/Slot_4x7/SimpleChipRed", true );
            Check.CheckEnabled( "Slots/Slot_5x7/SimpleChipYellow", true );
            Check.CheckEnabled( "Slots/Slot_6x7/SimpleChipBlue", true );
            yield return GameplayPauseQuiteClose( true, true ); //it's also editor's GaP, as we have use the same GaP in all these tests (now)

            // borrowed from BEJ-4485, also tests multiplier VFX case, Torch IO
            Check.SetRandomSeed( 100 );
            yield return Interact.MoveCameraToLevel( 21 );
            yield return StartLevel();
            Wait.WaitAndShuffle();
            // The obstacle and torch must stay in their slots; the shuffle must not move them.
            Check.CheckEnabled( "Slots/Slot_1x2/Obstacle_1x2", true );
            Check.CheckEnabled( "Slots/Slot_2x2/Torch_2x2", true );
            yield return GameplayPauseQuiteClose( true, true );//it's also editor's GaP, as we have use the same GaP in all these tests (now)

            // borrowed from BEJ-4504, (a little different) Chest blue + rainbow won't be shuffled
            yield return Interact.MoveCameraToLevel( 115 );
            yield return StartLevel();
            Wait.WaitAndShuffle();
            // The chest and rainbow jar must stay where the level placed them.
            Check.CheckEnabled( "Slots/Slot_1x7/Chest_1x7", true );
            Check.CheckEnabled( "Slots/Slot_1x4/RainbowJar_1x4", true );
            yield return GameplayPauseQuiteClose( true, true );//it's also editor's GaP, as we have use the same GaP in all these tests (now)

            // borrowed from BEJ-4510
            yield return Interact.MoveCameraToLevel( 225 );
            yield return StartLevel();
            Wait.WaitAndShuffle();
            Check.CheckEnabled( "Slots/Slot_0x5/FlowerBed_0x5", true );
            Check.CheckEnabled( "Slots/Slot_0x4/HoneyJar_0x4", true );
            yield return GameplayPauseQuiteClose( true, true );//it's also editor's GaP, as we have use the same GaP in all these tests (now)

            // check Dragon and Dummy are not shuffled in tha same time (+ crystal ball)
            yield return Interact.MoveCameraToLevel( 355 );
            yield return StartLevel();
            Wait.WaitAndShuffle();
            // Dragon, its dummies and the crystal ball must all be in their own slots after the
            // shuffle.
            Check.CheckEnabled( "Slots/Slot_7x4/DragonDummy_7x4", true );
            Check.CheckEnabled( "Slots/Slot_6x4/Dragon_6x4", true );
            Check.CheckEnabled( "Slots/Slot_7x3/DragonDummy_7x3", true );
            Check.CheckEnabled( "Slots/Slot_6x3/DragonDummy_6x3", true );
            Check.CheckEnabled( "Slots/Slot_5x4/CrystalBall_5x4", true );
            yield return GameplayPauseQuiteClose( true, true );//it's also editor's GaP, as we have use the same GaP in all these tests (now)

            // borrowed from BEJ-4515, chest + tourches
            Interact.SetHearts( 5 );
            yield return Interact.MoveCameraToLevel( 595 );
            yield return StartLevel();
            Wait.WaitAndShuffle();
            Check.CheckEnabled( "Slots/Slot_2x1/Multiplier2X_2x1", true );
            Check.CheckEnabled( "Slots/Slot_2x2/Mirror_2x2", true );
            yield return GameplayPauseQuiteClose( true, true );//it's also editor's GaP, as we have use the same GaP in all these tests (now)

            // borrowed from BEJ-4535, (a little different) also checks rune break VFX and SFX
            yield return Interact.MoveCameraToLevel( 999 );
            yield return StartLevel();
            Wait.WaitAndShuffle();
            Check.CheckEnabled( "Slots/Slot_7x0/RunestoneOrange_7x0", true );
            Check.CheckEnabled( "Slots/Slot_6x0/Net_6x0", true );
            // The net and the purple piece share slot 6x0. Both must still be there.
            Check.CheckEnabled( "Slots/Slot_6x0/SimpleChipPurple", true );
            yield return GameplayPauseQuiteClose( true, true );

            // again check possible moves popup and animations
            Check.SetRandomSeed( 16 );
            yield return Interact.MoveCameraToLevel( 96 );
            yield return StartLevel();

            yield return Interact.SwipeCell( 4, 1, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 3, 2, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 3, 2, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 6, 1, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 5, 1, Interact.SwipeCellClass.SwipeDirection.Top, true );

            // With one move left, the swipe that triggers the shuffle is the last move. That leads
            // to the out-of-moves popup used below to lose the level.
            Interact.SetMovesCount( 1 );

            waiter1 = AsyncWait.StartWaitingForUnityAnimation( "UI/NoMatchesText", "IntroOutro-Outro" );
            waiter2 = AsyncWait.StartWaitingForUnityAnimation( "UI/NoMatchesText", "IntroOutro-Intro" );
            yield return Interact.SwipeCell( 4, 1, Interact.SwipeCellClass.SwipeDirection.Top, false, 0f );
            yield return waiter2;
            yield return waiter1;

            //"ShuffleSmokeBurst" VFX shown
            yield return Check.AnimatorStateStarted( "ShuffleSmokeBurst(Clone)", "Default Timeline", 5f );

            // lose this game
            yield return Interact.ObsoleteWaitClickAndDelay( $"UI/OutOfMovesEscalating/Button_GiveUp" );
            yield return Interact.ObsoleteWaitClickAndDelay( btn_endFailedBtnX );

            yield return Wait.Seconds( 1 ); // Let sound be readed by Unity
            Interact.SaveFPS( "Gameplay_CoreGameplay_Shuffling_C23977_check Shuffling anamations and immovable objects after shuffling" );
        }

        [UnityTest, Timeout( 2000000 ), EditorResolution( 750, 1334 )]
        [Ignore( "Level changed" )]
        public IEnumerator Gameplay_CoreGameplay_Shuffling_C23978 ()
        {
            // BEJ-4678
            // Check when all moves are not available on board, board should be shuffled
            yield return ResetState();

            Interact.ResetFPS();
            Interact.ReplaceGameAssistant();
            // The seed is set before the level starts. The swipe sequence below only empties the
            // board of moves with seed 16.
            Check.SetRandomSeed( 16 ); // 100 is smth else

            // Progress of 96 makes level 96 reachable.
            yield return Interact.UpdateProgress( 96, Interact.UpdateProgressClass.ScoreCreationType.Random );
            yield return Interact.MoveCameraToLevel( 96 );
            yield return StartLevel();

            // cells should be swapped, but no matches on board (until we swipe smth on the top) 
            yield return Interact.SwipeCell( 4, 1, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 3, 2, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 3, 2, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 6, 1, Interact.SwipeCellClass.SwipeDirection.Right, true );
            yield return Interact.SwipeCell( 5, 1, Interact.SwipeCellClass.SwipeDirection.Top, true );

            // shuffling animation started, and we expect to find it playing ...
            AbstractAsyncWaiter dialogWaiter = AsyncCheck.CheckSoundPlaying( "dialog" );
            AbstractAsyncWaiter shuffleWaiter1 = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_7x0/SimpleChipPurple", "ShuffleStart" );
            AbstractAsyncWaiter shuffleWaiter2 = AsyncWait.StartWaitingForUnityAnimation( "Slots/Slot_7x0/SimpleChipRed", "ShuffleFinish" );
            yield return Interact.SwipeCell( 4, 1, Interact.SwipeCellClass.SwipeDirection.Top, false, 0f );

            // A 10-second limit leaves room for the no-moves text to play before the smoke burst.
            yield return Check.AnimatorStateStarted( "ShuffleSmokeBurst(Clone)", "Default Timeline", 10f );

            // The no-moves label is checked by its exact text.
            yield return Wait.TextMeshProEquals( "UI/NoMatchesText/CCLabelBMFontv2", "No Possible Moves. Shuffling!" );
            yield return dialogWaiter;
            yield return shuffleWaiter2;
            yield return shuffleWaiter1;

            yield return Interact.SwipeCell( 1, 4, Interact.SwipeCellClass.SwipeDirection.Right, true );

            yield return GameplayPauseQuiteClose( true, true );

            yield return Wait.Seconds( 1 ); // Let sound be readed by Unity
            Interact.SaveFPS( "Gameplay_CoreGameplay_Shuffling_C23978_check Shuffle visual and sound effects" );
        }

        [UnityTest, Timeout( 2000000 ), EditorResolution( 750, 1334 )]
        public IEnumerator Gameplay_Boosts_FTUE_InGameBoosts_C23950()
        {
            // BEJ-8147 - 12.1: Introduction Event
            // BEJ-8149 - 12.3: Completion Event
            // Check that the Arrow IGB is first made available in the level 12 specified for its introduction event

            yield return ResetState();
            Interact.ResetFPS();
            // The amount set here is the value the arrow button label must show in tutorial 12_1.
            yield return Interact.SetBoostersAmount( Boost.Type.IGBArrow , 3 );    
            // The arrow tutorial is marked as not seen, so it plays when level 12 starts.
            yield return Interact.SetBoosterTutorial( Boost.Type.IGBArrow, false );

            yield return Interact.UpdateProgress( 10, Interact.UpdateProgressClass.ScoreCreationType.Random );
            // Level 9 comes before the arrow's introduction level, so its button must be disabled
            // there.
            yield return MapLevelClick( 9 );
            yield return StartLevel();

            Check.IsDisable( "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow" );
            yield return GameplayPauseQuiteClose( true, true );

            // Progress is raised to 12 only after the level 9 check, so level 12 can be opened.
            yield return Interact.UpdateProgress( 12, Interact.UpdateProgressClass.ScoreCreationType.Random );
            Interact.CenterCameraToLevel( 12 );
            yield return MapLevelClick( 12 );
            yield return StartLevel();

            yield return Wait.ObjectEnabled( "UITutorial/12_1(Clone)/CCBFile/12_1_content/overlay_square" );
            yield return Wait.ObjectEnabled( "UITutorial/12_1(Clone)/CCBFile/12_1_content/speech bubble/SpeechBubble/avatar_king" );
            Check.CheckEnabled( "UITutorial/12_1(Clone)/CCBFile/12_1_content/pointer_finger" );
            // The label must read "3", the amount set above.
            Check.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow/CCLabelBMFontv2", "3" );
            Check.CheckEnabled( "UITutorial/12_1(Clone)/CCBFile/12_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_edge" );
            Check.TextMeshProEquals( "UITutorial/12_1(Clone)/CCBFile/12_1_content/CCLabelBMFontv2", "Tap the arrow to activate it!" );

            // Clicking the button moves the tutorial from step 12_1 to 12_2.
            yield return Interact.ObsoleteWaitClickAndDelay( "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow" ); //IGB Arrow button
            
            yield return Wait.ObjectEnabled( "UITutorial/12_2(Clone)/CCBFile/12_2_content/overlay_square" );
            yield return Wait.ObjectEnabled( "UITutorial/12_2(Clone)/CCBFile/12_2_content/speech bubble/SpeechBubble/avatar_king" );
            Check.CheckEnabled( "UITutorial/12_2(Clone)/CCBFile/12_2_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_slice" );
            Check.TextMeshProEquals( "UITutorial/12_2(Clone)/CCBFile/12_2_content/CCLabelBMFontv2", "Now tap the enchanted mushroom to clear it!" );
            Check.CheckEnabled( "UITutorial/12_2(Clone)/CCBFile/12_2_content/pointer_finger" );

            // The 12_3 text and the "2/20" target meter below expect this arrow shot to collect
            // exactly 2 mushrooms out of a target of 20.
            yield return Interact.ApplyIGBArrow( 3, 6, 2 );

            yield return Wait.ObjectEnabled( "UITutorial/12_3(Clone)/CCBFile/12_3_content/overlay_square" );
            yield return Wait.ObjectEnabled( "UITutorial/12_3(Clone)/CCBFile/12_3_content/speech bubble/SpeechBubble/avatar_king" );
            Check.CheckEnabled( "UITutorial/12_3(Clone)/CCBFile/12_3_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_slice" );
            Check.TextMeshProEquals( "UITutorial/12_3(Clone)/CCBFile/12_3_content/CCLabelBMFontv2", "You collected 2 mushrooms with the arrow!" );
            Check.CheckEnabled( "UITutorial/12_3(Clone)/CCBFile/12_3_content/arrow/FtfArrow/arrow_ftf" );
            // "2/20" comes only from the arrow shot: no swipe has been made in this level.
            Check.TextMeshProEquals( "UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "2/20" );
            yield return Interact.ObsoleteWaitClickAndDelay( "UITutorial/12_3(Clone)/CCBFile/12_3_content/btn/Btn_Ok_Ftf" );

            yield return Wait.ObjectEnabled( "UITutorial/12_4(Clone)/CCBFile/12_4_content/overlay_square" );
            yield return Wait.ObjectEnabled( "UITutorial/12_4(Clone)/CCBFile/12_4_content/speech bubble/SpeechBubble/avatar_king" );
            Check.CheckEnabled( "UITutorial/12_4(Clone)/CCBFile/12_4_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_slice" );
            Check.TextMeshProEquals( "UITutorial/12_4(Clone)/CCBFile/12_4_content/CCLabelBMFontv2", "Use the arrow to clear charms, light torches, break obstacles and more!" );
            yield return Interact.ObsoleteWaitClickAndDelay( "UITutorial/12_4(Clone)/CCBFile/12_4_content/btn/Btn_Ok_Ftf" );

            // The tutorial must be finished and level 12 completed before level 13. There the
            // arrow button must be enabled without any tutorial.
            yield return GameplayCompleteLevelMap();
            yield return ClaimLUCChest();
            yield return MapLevelClick( 13 );
            yield return StartLevel();

            Check.IsEnable( "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_Arrow" );

            yield return GameplayPauseQuiteClose( true, true );
            yield return Wait.Seconds( 1 );
            Interact.SaveFPS( "Gameplay_Boosts_FTUE_InGameBoosts_C23950_check the Arrow IGB is first made available in the level 12 specified for its introduction event" );
        }

        [UnityTest, Timeout( 2000000 ), EditorResolution( 750, 1334 )]
        public IEnumerator Gameplay_Boosts_FTUE_InGameBoosts_C23966()
        {
            // BEJ-8187 - 21.1: Introduction Event
            // Check that the Super Volley IGB is first made available in the level 21 specified for its introduction event.

            yield return ResetState();
            Interact.ResetFPS();
            // The Super Volley amount is set the same way as the arrow's, but its label is not
            // checked.
            yield return Interact.SetBoostersAmount( Boost.Type.IGBSuperVolley, 2 );
            yield return Interact.SetBoosterTutorial( Boost.Type.IGBSuperVolley, false );

            yield return Interact.UpdateProgress( 10, Interact.UpdateProgressClass.ScoreCreationType.Random );
            yield return MapLevelClick( 9 );
            yield return StartLevel();

            // Level 9 comes before level 21, the Super Volley's introduction level, so its button
            // must be disabled.
            Check.IsDisable( "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley" );
            yield return GameplayPauseQuiteClose( true, true );

            yield return Interact.UpdateProgress( 21, Interact.UpdateProgressClass.ScoreCreationType.Random );
            Interact.CenterCameraToLevel( 21 );
            yield return MapLevelClick( 21 );
            yield return StartLevel();

            yield return Wait.ObjectEnabled( "UITutorial/21_1(Clone)/CCBFile/21_1_content/overlay_square" );
            yield return Wait.ObjectEnabled( "UITutorial/21_1(Clone)/CCBFile/21_1_content/speech bubble/SpeechBubble/avatar_king" );
            Check.CheckEnabled( "UITutorial/21_1(Clone)/CCBFile/21_1_content/CCBFile/FtfPointingHandAnim/arrow_ftf" );
            Check.CheckEnabled( "UITutorial/21_1(Clone)/CCBFile/21_1_content/speech bubble/SpeechBubble/speech bubble/FtfSpeechBubble/speech_bubble_slice_3" );
            Check.TextMeshProEquals( "UITutorial/21_1(Clone)/CCBFile/21_1_content/CCLabelBMFontv2", "The Super Volley fires 5 arrows at charms, torches, or obstacles! Try it!" );
            // This click on the Super Volley button closes tutorial 21_1. The level is then
            // completed normally.
            yield return Interact.ObsoleteWaitClickAndDelay( "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley" );

            yield return GameplayCompleteLevelMap();
            yield return ClaimLUCChest();
            yield return MapLevelClick( 22 );
            yield return StartLevel();

            // Level 22 comes after the introduction level, so the Super Volley button must be
            // enabled.
            Check.IsEnable( "UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperVolley" );

            yield return GameplayPauseQuiteClose( true, true );
            yield return Wait.Seconds( 1 );
            Interact.SaveFPS( "Gameplay_Boosts_FTUE_InGameBoosts_C23966_check the SuperValley IGB is first made available in the level 21 specified for its introduction event" );
        }


    }
}
