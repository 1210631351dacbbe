using System.Collections;
using SyleRex.UITestTools;
using static SyleRex.UITestTools.Check;
using static SyleRex.UITestTools.Interact;
using static SyleRex.UITestTools.Wait;

namespace GallaRia.AllFeatures
{
    public partial class Gameplay : TestBase
    {
        /// <summary>
        /// Timeout is in milliseconds, so 2,000,000 ms is about 33 minutes. That budget covers the
        /// whole chain of levels, retries and closes in one method.
        /// </summary>
        [Timeout(2000000)]
        [EditorResolution(750, 1334)]

        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_BeanPlotsSprouts_C24399()
        {
            // The state reset runs before ResetFPS, so the reset itself stays out of the FPS
            // sample saved at the end.
            yield return ResetState();
            ResetFPS();

            ReplaceGameAssistant();

            // The swipe cells and counter values below assume the board this seed produces.
            Check.SetRandomSeed(103);
            //предбуст level 138 
            yield return SetBoostersAmount(Boost.Type.PGBMagicWand, 1);
            // Progress, camera and map click must all name the same level.
            yield return UpdateProgress(138, UpdateProgressClass.ScoreCreationType.Random);
            CenterCameraToLevel(138);
            yield return MapLevelClick(138);
            yield return StartLevel();
            //мэтч 1х4 блоком 1 сверху
            yield return SwipeCell(3, 5, SwipeCellClass.SwipeDirection.Top);
            //проверка, разбитый блок не даёт прогресса
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "4/60");
            yield return GameplayPauseQuiteRetry();
            //предбуст выклчен
            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            //мэтч 2х4 блоком 1 справа
            yield return StartLevel();
            yield return SwipeCell(3, 4, SwipeCellClass.SwipeDirection.Top, false, 0f);

            //проверка, чтоб не было ложных попаданий, и весь мэтч был учтен
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "6/60");
            // These two waits run in order: the counter must show 6/60 first and then 9/60. So the
            // match is seen being counted in two steps. Swapping them would wait for 6/60 after
            // the label has already moved past it.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "9/60");
            yield return GameplayPauseQuiteRetry();
            //level 131 для проверки на Switch Piece со стеблем
            Check.SetRandomSeed(110);
            yield return StartLevel();

            //проверка, что стебель без прогресса  
            yield return SwipeCell(7, 2, SwipeCellClass.SwipeDirection.Top);
            // Two target counters are read from here on: CCBFile_1 out of 60 and CCBFile out of
            // 90. Before this seed only the first was checked.
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile_1/TargetPiece/CCLabelBMFontv2", "1/60");
            yield return Wait.TextMeshProEquals("UIFieldLoader/UIField(Clone)/Field/bottom meter/Meter/target pieces/TargetPieces/CCBFile/TargetPiece/CCLabelBMFontv2", "2/90");


            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; 2 true за аргументом - выход или через паузу или через альт-ф4
            yield return GameplayPauseQuiteClose(true, true);
            yield return Seconds(1.0F);

            // This label pairs with ResetFPS at the top of the method and names the behaviour
            // being checked.
            SaveFPS("Gameplay_GameSpecificPieces_BeanPlotsSprouts_C24399_check Sprout Target Objective Collection Value when the Bean Plot is activated");
        }

        [Timeout(2000000)]
        [EditorResolution(750, 1334)]

        [UnityTest]
        public IEnumerator Gameplay_GameSpecificPieces_Nets_C24405()
        {
            yield return ResetState();
            ResetFPS();

            ReplaceGameAssistant();

            // The seed fixes the board built at each start. Every swipe cell and slot path that
            // follows assumes this board, up to the next SetRandomSeed. Changing a seed means
            // redoing the coordinates and expected nets in that stretch.
            Check.SetRandomSeed(145);
            //level 160 для проверки сетей на Switch Piece, 1 комбинация сразу = 2 сетей с 1 Switch Piece
            //level 176 для проверки сетей на 2 type combinations = 2 сетей с 2 Enchants,


            //level 147 для проверки сетей за раз
            //level 154 для проверки сетей на -; 

            //предбуст с ведром здес! на level147
            yield return UpdateProgress(154, UpdateProgressClass.ScoreCreationType.Random);
            // Progress is set to 154 while the camera and click target 147. That lets the later
            // MoveCameraToLevel(154) reach a level this progress already covers.
            CenterCameraToLevel(147);
            // Seven wands match the seven pre-game EnchanterWand clicks further down. Lowering
            // this count would leave the later starts without the boost they expect.
            yield return SetBoostersAmount(Boost.Type.PGBMagicWand, 7);
            // One charm star covers the single in-game use near the end of this test.
            yield return SetBoostersAmount(Boost.Type.IGBSuperCharmStar, 1);

            yield return MapLevelClick(147);
            yield return StartLevel();

            //проверка, что два ведра стоят
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/Net_1x5");
            // Each net is confirmed present before the swipe. That way the disabled checks after
            // it show the swipe removed the net, not that the net was never there.
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/Net_2x5");


            //новые матчи, стирают сети
            yield return SwipeCell(4, 6, SwipeCellClass.SwipeDirection.Right);

            // The net may be destroyed or only hidden; either outcome passes.
            yield return DoesNotExistOrDisabled("Slots/Slot_1x5/Net_1x5");
            yield return DoesNotExistOrDisabled("Slots/Slot_2x5/Net_2x5");
            //проверяем сохранение при рестарте 
            yield return GameplayPauseQuiteRetry();

            yield return StartLevel();

            //проверка, что два ведра стоят
            yield return Wait.ObjectEnabled("Slots/Slot_1x5/Net_1x5");
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/Net_2x5");


            //новые матчи, стирают сети
            yield return SwipeCell(4, 5, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_1x5/Net_1x5");
            yield return DoesNotExistOrDisabled("Slots/Slot_2x5/Net_2x5");

            //проверяем сохранение при рестарте 
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(150);
            // A new seed goes after the retry and before StartLevel, so it shapes only the board
            // of the next start.
            yield return StartLevel();

            yield return Wait.ObjectEnabled("Slots/Slot_5x5/Net_5x5");
            //новые матчи, стирают сети
            yield return SwipeCell(6, 4, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_5x5/Net_5x5");
            //проверяем сохранение при рестарте 
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(137);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x5/Net_6x5");
            //новые матчи, стирают сети
            yield return SwipeCell(6, 4, SwipeCellClass.SwipeDirection.Right);
            yield return DoesNotExistOrDisabled("Slots/Slot_6x5/Net_6x5");
            //проверяем сохранение при рестарте 
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(212);
            yield return StartLevel();

            yield return Wait.ObjectEnabled("Slots/Slot_1x5/Net_1x5");
            yield return Wait.ObjectEnabled("Slots/Slot_2x5/Net_2x5");
            //новые матчи, стирают сети
            yield return SwipeCell(2, 7, SwipeCellClass.SwipeDirection.Right);
            yield return Wait.ObjectDisabledOrNotExist("Slots/Slot_1x5/Net_1x5");
            yield return Wait.ObjectDisabledOrNotExist("Slots/Slot_2x5/Net_2x5");
            //проверяем сохранение при рестарте 
            yield return GameplayPauseQuiteRetry();

            //накручиваем сердца
            SetHearts(5);

            //level 111 Switch Piece с сетью
            Check.SetRandomSeed(111);
            yield return StartLevel();
            
            yield return Wait.ObjectEnabled("Slots/Slot_5x5/Net_5x5");
            yield return Wait.ObjectEnabled("Slots/Slot_4x6/Net_4x6");
            //Свап первого - кокон под сетью активируем
            yield return SwipeCell(5, 5, SwipeCellClass.SwipeDirection.Right);
            yield return DoesNotExistOrDisabled("Slots/Slot_5x5/Net_5x5");
            yield return DoesNotExistOrDisabled("Slots/Slot_4x6/Net_4x6");
            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; 2 true за аргументом - выход или через паузу или через альт-ф4
            yield return GameplayPauseQuiteClose(true, true);

            //переход с карты на Switch Piece с двумя сетями
            Check.SetRandomSeed(214);
            // StartLevel follows the camera move directly, with no map click in between.
            yield return MoveCameraToLevel(154);

            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Net_2x3");

            yield return SwipeCell(4, 4, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_2x3/Net_2x3");
            //проверяем сохранение при рестарте
            yield return GameplayPauseQuiteRetry();

            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");

            yield return SwipeCell(5, 4, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_6x4/Net_6x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");
            //проверяем сохранение при рестарте
            yield return GameplayPauseQuiteRetry();

            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");

            yield return SwipeCell(5, 5, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_6x4/Net_6x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");
            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; true за аргументом - выход или через паузу
            //Уволь Его на Empty Token
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(127);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/Net_2x4");

            //свапаем прямо под Empty Token
            yield return SwipeCell(5, 6, SwipeCellClass.SwipeDirection.Top);
            // Both swipes run before any net is checked, so the nets only have to be gone after
            // the second one.
            yield return SwipeCell(5, 5, SwipeCellClass.SwipeDirection.Top);

            yield return DoesNotExistOrDisabled("Slots/Slot_2x4/Net_2x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_6x4/Net_6x4");

            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; true за аргументом - выход или через паузу
            yield return GameplayPauseQuiteRetry();

            //С пре-бустами
            //level 147 - отдали ведро
            SetHearts(5);

            Check.SetRandomSeed(204);
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/Net_1x3");
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/Net_6x3");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/Net_5x3");
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Net_2x3");

            yield return SwipeCell(4, 4, SwipeCellClass.SwipeDirection.Right);
            yield return DoesNotExistOrDisabled("Slots/Slot_1x3/Net_1x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_2x3/Net_2x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x3/Net_5x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_6x3/Net_6x3");

            //проверяем сохранение при рестарте
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(109);
            //при повторном чтении он не попал, потому что ждал, что решется под ним. А можно бы и по первой
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Net_2x3");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/Net_5x3");
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/Net_1x3");
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/Net_6x3");
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");

            yield return SwipeCell(5, 3, SwipeCellClass.SwipeDirection.Top);

            yield return DoesNotExistOrDisabled("Slots/Slot_2x3/Net_2x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x3/Net_5x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_1x3/Net_1x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_6x3/Net_6x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_6x4/Net_6x4");
   
            //проверяем сохранение при рестарте
            yield return GameplayPauseQuiteRetry();

            // From here the pre-game wand slot is clicked before each StartLevel. Each such start
            // spends one of the seven wands granted above.
            Check.SetRandomSeed(214);
            //предbust
            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Net_2x3");
            yield return SwipeCell(4, 4, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_2x3/Net_2x3");
            //проверяем сохранение при рестарте
            yield return GameplayPauseQuiteRetry();

            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");

            yield return SwipeCell(5, 4, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_6x4/Net_6x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");
            //проверяем сохранение при рестарте
            yield return GameplayPauseQuiteRetry();

            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
	        yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");
	        yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");

	        yield return SwipeCell(5, 5, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_6x4/Net_6x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");

            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; true за аргументом - выход или через паузу
            yield return GameplayPauseQuiteRetry();

            //накручиваем сердца
            SetHearts(5);

            //level 127 - двойной энчант: сохранение, если ждать дольше
            Check.SetRandomSeed(127);
            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();

            // The idle here is the scenario being checked: the full field animation plus five more
            // seconds. The nets must still be in place after that longer wait, before the swipes.
            yield return Wait.GameFieldAnimationComplete(20f, true);
            yield return Seconds(5.0F);
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/Net_2x4");
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");
            yield return Wait.ObjectEnabled("Slots/Slot_6x4/Net_6x4");

            yield return SwipeCell(5, 6, SwipeCellClass.SwipeDirection.Top);
            yield return SwipeCell(5, 5, SwipeCellClass.SwipeDirection.Top);

            yield return DoesNotExistOrDisabled("Slots/Slot_2x4/Net_2x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");
            yield return DoesNotExistOrDisabled("Slots/Slot_6x4/Net_6x4");

            yield return GameplayPauseQuiteRetry();

            //level 204 - remote placing сохранение, если ждать дольше. При абнормальном закрытии вернулись не к предбустам
            Check.SetRandomSeed(204);
            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();

            // Same check as above, with a 10-second animation wait and no extra delay.
            yield return Wait.GameFieldAnimationComplete(10f, true);
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/Net_1x3");
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/Net_6x3");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/Net_5x3");
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Net_2x3");

            yield return SwipeCell(4, 4, SwipeCellClass.SwipeDirection.Right, true, 2);

            yield return DoesNotExistOrDisabled("Slots/Slot_1x3/Net_1x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_2x3/Net_2x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x3/Net_5x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_6x3/Net_6x3");

            yield return GameplayPauseQuiteRetry();

            //при повторном чтении он не попал, потому что ждал, что решется под ним. А можно бы и по первой
            Check.SetRandomSeed(109);
            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            yield return Wait.ObjectEnabled("Slots/Slot_2x3/Net_2x3");
            yield return Wait.ObjectEnabled("Slots/Slot_5x3/Net_5x3");
            yield return Wait.ObjectEnabled("Slots/Slot_1x3/Net_1x3");
            yield return Wait.ObjectEnabled("Slots/Slot_6x3/Net_6x3");
            yield return Wait.ObjectEnabled("Slots/Slot_5x4/Net_5x4");


            yield return SwipeCell(5, 3, SwipeCellClass.SwipeDirection.Top, true, 2);

            yield return DoesNotExistOrDisabled("Slots/Slot_2x3/Net_2x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x3/Net_5x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_1x3/Net_1x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_6x3/Net_6x3");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x4/Net_5x4");

            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; true за аргументом - выход или через паузу
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(214);
            yield return StartLevel();

            //сдбоост
            yield return ObsoleteWaitClickAndDelay("UIFieldLoader/UIField(Clone)/Field/top ui/Gamescreen_TopUi/Boosts/Btn_Boost_SuperCharmStar");
            // The in-game booster button is pressed first, then the charm star is placed on cell
            // (7, 4). This spends the one charm star granted at the top.
            yield return ApplyIGBSuperCharmStar(7, 4, 10f, 1f);

            yield return Wait.ObjectEnabled("Slots/Slot_2x4/Net_2x4");
            // The butterfly enchant on the orange chip under the 2x4 net is checked along with the
            // net. Both must be gone after the swipe.
            yield return Wait.ObjectEnabled("Slots/Slot_2x4/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
            //в первом варианте рестарт, потом вернулись к старту, исправлено - удаление сети при рестарте не требуется
            yield return SwipeCell(5, 5, SwipeCellClass.SwipeDirection.Top);
            yield return DoesNotExistOrDisabled("Slots/Slot_2x4/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
            yield return DoesNotExistOrDisabled("Slots/Slot_2x4/Net_2x4");

            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; true за аргументом - выход или через паузу
            yield return GameplayPauseQuiteRetry();

            Check.SetRandomSeed(127);
            yield return ObsoleteWaitClickAndDelay("UI/StartLevel/PreGameBoosts/btn_PreGameBoost_Slot2/Btn_PreGameBoost_EnchanterWand(Clone)");
            yield return StartLevel();
            // Five fixed seconds pass after the start, with no animation wait, before the first
            // swipe.
            yield return Seconds(5.0F);

            //комбинированные энчанты
            yield return SwipeCell(5, 6, SwipeCellClass.SwipeDirection.Top);

            // On this board the nets and the three enchant kinds are looked for only after the
            // first swipe. So they are checked between the two swipes rather than right after the
            // start.
            yield return Wait.ObjectEnabled("Slots/Slot_4x0/Net_4x0");
            yield return Wait.ObjectEnabled("Slots/Slot_3x0/Net_3x0");
            yield return Wait.ObjectEnabled("Slots/Slot_5x1/Net_5x1");
            yield return Wait.ObjectEnabled("Slots/Slot_5x6/Net_5x6");
            yield return Wait.ObjectEnabled("Slots/Slot_4x0/SimpleChipOrange/piece/EnchantAnim_butterfly(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_3x0/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)");
            yield return Wait.ObjectEnabled("Slots/Slot_5x1/SimpleChipYellow/piece/EnchantAnim_honey(Clone)");

            yield return Wait.ObjectEnabled("Slots/Slot_5x6/SimpleChipPurple/piece/EnchantAnim_mushroom(Clone)");

            //взрыв такого комбо фишки
            yield return SwipeCell(5, 5, SwipeCellClass.SwipeDirection.Top);

            // The second swipe sets off the combined enchants, and all four nets must clear from
            // that one move.
            yield return DoesNotExistOrDisabled("Slots/Slot_4x0/Net_4x0");
            yield return DoesNotExistOrDisabled("Slots/Slot_3x0/Net_3x0");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x1/Net_5x1");
            yield return DoesNotExistOrDisabled("Slots/Slot_5x6/Net_5x6");

            //проверяем сохранение при неплановом закрытии игры; этот тест работает только на ПК; true за аргументом - выход или через паузу
            yield return GameplayPauseQuiteClose(true, true);

            yield return Seconds(1.0F);
            // This label pairs with ResetFPS at the top of the method. It names the three ways a
            // net must clear: collecting the piece, destroying it with a match, or a double
            // enchant.
            SaveFPS("Gameplay_GameSpecificPieces_Nets_C24405_check Net should be cleared when piece under Net collected or destroyed with match or was double enchanted");
        }
    }
}
