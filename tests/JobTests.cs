// One test per job of the game (start-up, new game, map, levels, items, shop, gallery, settings, ads, sound, the
// bundle check, restart, layout, the two demo scenes), played through the example's scene with a player's taps, drags
// and waits.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Example;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using Obdevia.Games.My90s.Game;
using Obdevia.Games.My90s.Player;
using Obdevia.Games.My90s.UI.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks each game job end to end by building the example scene and driving it with scripted
    /// taps, drags and timed waits through Do. After each step the tests read widget state,
    /// canvases, saved data, player prefs and the debug log. Build and Map start a scene with a
    /// given count of completed levels and a money balance, and Map also opens the level map. Play
    /// enters a level. Several tests rebuild the scene more than once, so later parts depend on
    /// what earlier parts saved. Money is kept in tenths, so 20 reads as "2 元 0 角".
    /// </summary>
    public class JobTests : GameTest
    {
        /// <summary>
        /// A level page whose anchored x is 0 is the one slid into view, so most paging checks
        /// compare this value with 0.
        /// </summary>
        static float X(string name) { return Get<RectTransform>(name).anchoredPosition.x; }
        static LevelStatus Status(string node) { return Get<LevelNode>(node).Status; }
        static float Alpha(string name) { return Get<CanvasGroup>(name).alpha; }

        [Fact]
        public void StartUp_ShowsSplashThenMenuWithNewGame()
        {
            GameScene.Build();
            // The splash must not be shown at 0.4 s but must have had its Show trigger by 0.6 s,
            // which fixes the splash delay between those two times.
            Do("wait 0.4");
            Assert.False(Shown("Splash"));
            Do("wait 0.2");
            Assert.Equal("Show", Trigger("Splash"));
            // The main menu canvas stays disabled while the splash plays and is enabled by 1.1 s.
            // With no saved game, only New Game is offered.
            Assert.False(Get<Canvas>("MainMenuCanvas").enabled);
            Do("wait 0.5");
            Assert.True(Get<Canvas>("MainMenuCanvas").enabled);
            Assert.Equal("Show", Trigger("MainMenu"));
            Assert.True(Shown("NewGameButton"));
            Assert.False(Shown("ContinueButton"));
            // Start-up logs ad initialisation, a price line and a refused connection, so these
            // services start before any tap.
            Assert.True(Logged("Ad Init: True"));
            Assert.True(Logged("price: "));
            Assert.True(Logged("Error: Connection refused"));
            // The settings dialog, the quick info dialog and the number increment must already be
            // stocked after start-up.
            foreach (Enum stock in new Enum[] { StockTable.System.SettingsDialog, StockTable.Dialogs.QuickInfoDialog, StockTable.Components.NumberIncrement })
                Assert.NotNull(Warehouse.Instance.GetStockEntity(stock));
        }

        [Fact]
        public void NewGame_SlidesInPlayablePageAndFirstTimeMoney()
        {
            Build();
            Do("click NewGameButton", "wait 2");
            Assert.False(Get<Canvas>("MainMenuCanvas").enabled);
            // The first page has slid fully in, and the bottom panel shows level 1 with its cost
            // of 1 元 0 角, which is 10 in stored units.
            Assert.Equal(0, X("LevelPage1"));
            Assert.Equal("第1关", Text("BottomInfoTitle"));
            Assert.Equal("开销：1 元 0 角", Text("ExpenseText"));
            Assert.Equal("新手礼包", Text("AwardTitle"));
            // The first-time gift is not paid until its OK button is tapped: the balance goes from
            // 0 to 20 only afterwards, and the FTMoney pref records that it was given.
            Assert.Equal(0, Data.MoneyBalance);
            Do("click AwardOKButton", "wait 2");
            Assert.Equal(20, Data.MoneyBalance);
            Assert.True(PlayerPrefs.HasKey("FTMoney"));
            Assert.Null(Find("AwardDialog"));
            Assert.Equal("2 元 0 角", Text("MoneyText"));
        }

        [Fact]
        public void ContinueAndMap_PlayablePageNodeTapsPagingAndClose()
        {
            // With 12 levels completed, level 13 is playable, so the map opens on the second page.
            // Node 12 is completed, node 13 unlocked and node 14 locked.
            Map(12, 0);
            Assert.Equal(0, X("LevelPage2"));
            Assert.False(Shown("LevelPage1"));
            Assert.Equal("第13关", Text("BottomInfoTitle"));
            Assert.Null(Find("AwardDialog"));
            Assert.Equal(LevelStatus.Completed, Status("LevelNode12"));
            Assert.Equal(LevelStatus.Unlocked, Status("LevelNode13"));
            Assert.Equal(LevelStatus.Locked, Status("LevelNode14"));
            Do("click LevelNode11");
            Assert.Equal("第11关", Text("BottomInfoTitle"));
            // A 100-unit drag is too short to turn the page, so page 2 stays in place.
            Do("drag MapDragArea 100", "wait 1");
            Assert.Equal(0, X("LevelPage2"));
            // A 400-unit drag turns back to page 1 and selects level 10. A further 400 has no
            // earlier page to reach, so page 1 stays.
            Do("drag MapDragArea 400", "wait 1");
            Assert.Equal(0, X("LevelPage1"));
            Assert.False(Shown("LevelPage2"));
            Assert.Equal("第10关", Text("BottomInfoTitle"));
            Do("drag MapDragArea 400", "wait 1");
            Assert.Equal(0, X("LevelPage1"));
            // Two forward drags of -400 return to page 2, and one 600-unit drag back moves only
            // one page, to page 1.
            Do("drag MapDragArea -400", "wait 1", "drag MapDragArea -400", "wait 1");
            Assert.Equal(0, X("LevelPage2"));
            Assert.False(Shown("LevelPage1"));
            Do("drag MapDragArea 600", "wait 1");
            Assert.Equal(0, X("LevelPage1"));
            // Closing the map re-enables the main menu and hides the level menu.
            Do("click TopNavCloseButton", "wait 1");
            Assert.True(Get<Canvas>("MainMenuCanvas").enabled);
            Assert.False(Shown("LevelMenu"));

            // With 3 levels completed, page 2 holds no reachable level, so a forward drag leaves
            // page 1 in view.
            Map(3, 0);
            Do("drag MapDragArea -400", "wait 1");
            Assert.Equal(0, X("LevelPage1"));
            Assert.False(Shown("LevelPage2"));
        }

        [Fact]
        public void EnterLevel_RefusedLowFundsElsePaysThenTutorial()
        {
            Build();
            // The gift of 20 minus level 1's entry cost of 10 leaves 10. CurrentPlayLevel 0 is the
            // index of the first level.
            Do("click NewGameButton", "wait 2", "click AwardOKButton", "wait 2", "click StartLevelButton", "wait 3");
            Assert.Equal(10, Data.MoneyBalance);
            Assert.Equal(0, Data.CurrentPlayLevel);
            Assert.True(Shown("HintPage1"));
            Assert.True(Shown("TutorialPage1"));
            // Two taps on Next move the tutorial from page 1 to page 3. Closing it sets
            // IsTutorialDialogShowed, so a later entry shows no tutorial.
            Do("click TutorialNextButton", "click TutorialNextButton");
            Assert.True(Shown("TutorialPage3"));
            Assert.False(Shown("TutorialPage1"));
            Do("click TutorialCloseButton", "wait 2");
            Assert.True(Data.IsTutorialDialogShowed);
            Assert.Null(Find("TutorialDialog"));

            // A balance of 5 is below the cost of 10, so the game refuses entry: it shows the
            // low-funds dialog, logs OnRunOutOfMoney and keeps the gameplay canvas off.
            Map(0, 5);
            Do("click StartLevelButton", "wait 2");
            Assert.Equal("零花钱不够了", Text("LowFundTitle"));
            Assert.True(Logged("Analytics: OnRunOutOfMoney"));
            Assert.False(Get<Canvas>("GamePlayCanvas").enabled);

            // Replaying the already completed level 1 leaves the balance at 10, so a completed
            // level is entered without paying.
            Map(1, 10);
            Do("click LevelNode01", "click StartLevelButton", "wait 3");
            Assert.Equal(10, Data.MoneyBalance);
            Assert.True(Get<Canvas>("GamePlayCanvas").enabled);
            Assert.Null(Find("TutorialDialog"));
        }

        [Fact]
        public void MultipleChoiceLevel_RightCompletesWithAwardWrongAndQuitReturn()
        {
            // The 30 covers three entries at 10 each, which is why the balance reads 0 before the
            // award.
            Map(0, 30);
            Do("click LevelNode01", "click StartLevelButton", "wait 3", "click HintNextButton", "wait 1");
            // Paging through the hints shows the Prev button. At the last page Next hides and the
            // choices fade in with ChoiceA at alpha 1. Going back fades them out again.
            Assert.True(Shown("HintPrevButton"));
            Do("click HintNextButton", "wait 2");
            Assert.False(Shown("HintNextButton"));
            Assert.Equal(1, Alpha("ChoiceA"));
            Do("click HintPrevButton", "wait 1");
            Assert.Equal(0, Alpha("ChoiceA"));
            Assert.Equal(1, Alpha("HintPage2"));
            // Quitting the level turns off the gameplay canvas and resets CurrentPlayLevel to -1.
            Do("click LevelQuitButton", "wait 3");
            Assert.False(Get<Canvas>("GamePlayCanvas").enabled);
            Assert.Equal(-1, Data.CurrentPlayLevel);

            Play("LevelNode01");
            // ChoiceB is wrong: the wrong panel shows, and quitting leaves the level unlocked but
            // not completed.
            Do("click ChoiceB", "wait 7");
            Assert.Equal(1, Alpha("WrongPanel"));
            Do("click ResultWrongQuitButton", "wait 3");
            Assert.Equal(0, Data.TotalCompletedLevel);
            Assert.Equal(LevelStatus.Unlocked, Status("LevelNode01"));

            Play("LevelNode01");
            // ChoiceA is right, and the result title is the first entry of GameScene.Answers.
            Do("click ChoiceA", "wait 7");
            Assert.Equal(1, Alpha("CorrectPanel"));
            Assert.Equal(GameScene.Answers[0], Text("ResultTitle"));
            Do("click ResultCorrectQuitButton", "wait 6");
            Assert.Equal("恭喜过关", Text("AwardTitle"));
            // The award is paid on OK: from 0 the balance rises by level 1's cost plus 10. Level 2
            // then becomes the selected, unlocked node, and the quick info opens the shop.
            Assert.Equal(0, Data.MoneyBalance);
            Do("click AwardOKButton", "wait 5");
            Assert.Equal(GameScene.Cost(0) + 10, Data.MoneyBalance);
            Assert.Equal(1, Data.TotalCompletedLevel);
            Assert.Equal(LevelStatus.Completed, Status("LevelNode01"));
            Assert.Equal(LevelStatus.Unlocked, Status("LevelNode02"));
            Assert.Equal("第2关", Text("BottomInfoTitle"));
            Assert.StartsWith("小卖部开张了", Text("QuickInfoText"));
        }
        /// <summary>Drags a scroll row so that its item number item (1 to 4) is centred.</summary>
        static void Centre(string side, int item)
        {
            // The drag length is the target offset minus the current offset, and each item is 182
            // wide. For item 2 with content at x 0 this is -182 - 0 = -182, and for item 1 it is 0
            // minus the current x, which pulls the row back to the start.
            Do(FormattableString.Invariant($"drag {side}ScrollView {-182 * (item - 1) - X(side + "Content")}"), "wait 0.5");
        }

        [Fact]
        public void ScrollMatchLevel_RowsSnapAndConfirmOnlyBothCentredRight()
        {
            // A single eraser is granted for the second, scroll-match level.
            Map(1, 100);
            Inventory.Instance.GainEraser(1);
            Play("LevelNode02");
            // Next and Prev each move the top row by one 182-unit item, and a -200 drag snaps to
            // -182. The tolerance of 1 allows for snap rounding.
            Do("click TopNextButton", "wait 0.5");
            Assert.Equal(-182, X("TopContent"), 1);
            Do("click TopPrevButton", "wait 0.5");
            Assert.Equal(0, X("TopContent"), 1);
            Do("drag TopScrollView -200", "wait 0.5");
            Assert.Equal(-182, X("TopContent"), 1);
            // With the top row on item 2 and the bottom row on item 1, confirming gives the wrong
            // panel and logs OnFailLevel.
            Do("click ConfirmMatchButton", "wait 5");
            Assert.Equal(1, Alpha("WrongPanel"));
            Assert.True(Logged("Analytics: OnFailLevel"));
            Do("click ResultWrongQuitButton", "wait 3");

            Play("LevelNode02");
            Do("click UseEraserButton", "wait 0.5", "click ItemConfirmButton", "wait 1");
            // Single requires exactly one erased grid after one eraser.
            GameChoiceScrollMatchGrid erased = Engine.Objects.Select(g => g.GetComponent<GameChoiceScrollMatchGrid>()).Single(g => g != null && g.IsErased);
            string side = erased.name.StartsWith("Top") ? "Top" : "Bottom";
            // The digit follows "TopItem" or "BottomItem", so its index is the side's length plus
            // 4: 3 + 4 = 7 for Top, 6 + 4 = 10 for Bottom.
            Centre(side, erased.name[side.Length + 4] - '0');
            // Confirming while the erased item is centred opens no result and logs no completion.
            Do("click ConfirmMatchButton", "wait 5");
            Assert.Null(Find("ResultDialog"));
            Assert.False(Logged("Analytics: OnCompleteLevel"));
            // Centring item 2 on both rows is the right match.
            Centre("Top", 2);
            Centre("Bottom", 2);
            Do("click ConfirmMatchButton", "wait 5");
            Assert.Equal(1, Alpha("CorrectPanel"));
            Assert.True(Logged("Analytics: OnCompleteLevel"));
        }

        /// <summary>The counts that Inventory.dat holds.</summary>
        InventoryData Saved()
        {
            // Inventory.dat under Dir/PlayerData is loaded as a JSON string and parsed, so the
            // counts come from the file and not from Inventory.Instance.
            return JsonUtility.FromJson<InventoryData>(new DataBinaryIO(Dir + "/PlayerData", "Inventory.dat").Load<string>());
        }

        /// <summary>The eraser's button takes three tries and then shakes (turns off for the shake).</summary>
        static void EraseThreeThenShake()
        {
            // Each try opens the item dialog and confirms it. The fourth tap only triggers the
            // refusal.
            for (int i = 0; i < 3; i++) Do("click UseEraserButton", "wait 0.5", "click ItemConfirmButton", "wait 1");
            Do("click UseEraserButton");
            Assert.False(Get<Button>("UseEraserButton").interactable);
        }

        [Fact]
        public void Items_EraserAndMemoryBreadInLevelsShakeWhenSpent()
        {
            Map(1, 100);
            // 11 erasers cover two in level 1 and three in each of three scroll-match rounds: 11 -
            // 2 = 9, then 9 - 9 = 0.
            Inventory.Instance.GainEraser(11);
            Inventory.Instance.GainMemoryBread(1);
            Play("LevelNode01");
            for (int i = 0; i < 2; i++) Do("click UseEraserButton", "wait 0.5", "click ItemConfirmButton", "wait 1");
            GameChoiceTypeGrid[] erased = Engine.Objects.Select(g => g.GetComponent<GameChoiceTypeGrid>()).Where(c => c != null && c.IsErased).ToArray();
            // Two erasers hide two choices, and neither of them is the correct answer. The third
            // tap makes the eraser button non-interactable, so two is the limit in this level.
            Assert.Equal(2, erased.Length);
            Assert.DoesNotContain(erased, c => c.IsCorrectAnswer);
            Do("click UseEraserButton");
            Assert.False(Get<Button>("UseEraserButton").interactable);
            Do("click UseMemoryBreadButton", "wait 0.5");
            Assert.Equal("记忆面包", Text("ItemTitle"));
            Do("click ItemConfirmButton", "wait 1");
            // Memory bread adds an extra hint line, and a second use is refused in the same way.
            Assert.Equal("额外提示：最后一个字是“机”", Text("ExtraHintText"));
            Do("click UseMemoryBreadButton");
            Assert.False(Get<Button>("UseMemoryBreadButton").interactable);
            // Both uses are saved to the file at once: 11 - 2 = 9 erasers and 1 - 1 = 0 bread.
            Assert.Equal(9, Saved().ItemCount(ItemName.Eraser));
            Assert.Equal(0, Saved().ItemCount(ItemName.MemoryBread));
            Do("wait 1", "click LevelQuitButton", "wait 3");

            // Three erasers in a scroll-match level hide three real wrong items, never an empty spacer, every time.
            for (int round = 0; round < 3; round++)
            {
                Do("click LevelNode02", "click StartLevelButton", "wait 3");
                // A fresh entry carries over no extra hint, and the item panel stays hidden until
                // both hint pages are passed.
                Assert.False(Shown("ExtraHint"));
                Assert.Equal(0, Alpha("InventoryPanel"));
                Do("click HintNextButton", "wait 1", "click HintNextButton", "wait 2");
                EraseThreeThenShake();
                // Only grids that are active in the hierarchy are counted as erased here.
                GameChoiceScrollMatchGrid[] rubbed = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<GameChoiceScrollMatchGrid>()).Where(c => c != null && c.IsErased).ToArray();
                Assert.Equal(3, rubbed.Length);
                // Item 2 is the right answer on both rows, so the erased items must be items 1, 3
                // and 4.
                Assert.All(rubbed, c => Assert.Matches("^(Top|Bottom)Item[134]", c.name));
                Do("wait 1", "click LevelQuitButton", "wait 3");
            }
            // Three rounds of three erasers use up the remaining 9.
            Assert.Equal(0, Saved().ItemCount(ItemName.Eraser));
        }

        [Fact]
        public void Shop_OpensAfterOneLevelBuysItemsLowFundAdShowsIncrement()
        {
            Build();
            // With no completed level, tapping the shop button is refused.
            Assert.NotNull(Refused("ShopButton"));

            // At 50, one eraser and one memory bread together cost exactly the whole balance,
            // leaving 0.
            Build(1, 50);
            Do("click ShopButton", "wait 1");
            Assert.Equal("Show", Trigger("ShopPanel"));
            Assert.Equal("5 元 0 角", Text("ShopMoneyText"));
            Do("click BuyEraserButton", "click BuyMemoryBreadButton");
            Assert.Equal(0, Data.MoneyBalance);
            Assert.Equal(1, Inventory.Instance.GetEraserInventoryCount());
            Assert.Equal(1, Inventory.Instance.GetMemoryBreadInventoryCount());
            Assert.Equal("x 1", Text("ShopMemoryBreadCount"));
            // A third purchase at 0 is refused: the count stays 1 and the low-funds dialog
            // appears.
            Do("click BuyEraserButton", "wait 1.5");
            Assert.Equal(1, Inventory.Instance.GetEraserInventoryCount());
            Assert.Equal("零花钱不够了", Text("LowFundTitle"));
            // Watching the ad from the low-funds dialog shows a +2 元 0 角 increment, which is 20.
            Do("click LowFundWatchAdButton", "wait 3.2");
            Assert.Equal("+ 2 元 0 角", Text("NumberIncrementText"));
            Do("wait 2", "click ShopCloseButton", "wait 1");
            Assert.Equal("Hide", Trigger("ShopPanel"));
            Assert.True(Get<Canvas>("MainMenuCanvas").enabled);
        }

        [Fact]
        public void Gallery_SolvedLevelsShowAnswerAndDetailRestUnknown()
        {
            Build();
            // The gallery arrow is refused until a level is completed.
            Assert.NotNull(Refused("CollectionDownArrow"));

            Build(2, 0);
            Do("click CollectionDownArrow", "wait 2");
            Assert.True(Get<Canvas>("CollectionCanvas").enabled);
            // With two levels completed, entry 2 shows the second answer and entry 3 still shows
            // its unknown face.
            Assert.Equal(GameScene.Answers[1], Text("KnownAnswerText#2"));
            Assert.False(Find("Known#3").activeSelf);
            Assert.True(Find("Unknown#3").activeSelf);
            // The detail view shows the same answer as its title and opens and closes with Show
            // and Hide triggers.
            Do("click GalleryItemButton#2", "wait 1");
            Assert.Equal("Show", Trigger("GalleryDetailView"));
            Assert.Equal(GameScene.Answers[1], Text("DetailTitle"));
            Do("click GalleryDetailCloseButton", "wait 1");
            Assert.Equal("Hide", Trigger("GalleryDetailView"));
            Do("click GalleryCloseButton", "wait 2");
            Assert.True(Get<Canvas>("MainMenuCanvas").enabled);
            Assert.False(Get<Canvas>("CollectionCanvas").enabled);
        }

        [Fact]
        public void Settings_TogglesSaveAndMuteSupportUnpaidResetRestarts()
        {
            Build();
            Do("click SettingsButton", "wait 1.5");
            // The reset button stays hidden while the GamePlayedThrough pref is unset.
            Assert.False(Shown("ResetProgressButton"));
            // Each toggle stores 0 in its pref. The default of 1 in GetInt means that a missing
            // key would make the check fail.
            Do("click SFXToggle", "click MusicToggle");
            Assert.Equal(0, PlayerPrefs.GetInt("SFXToggleValue", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("MusicToggleValue", 1));
            Assert.True(SoundRoom.Instance.MuteSFXChannel);
            Assert.True(Get<AudioSource>("MenuMusicChannel").mute);
            Assert.True(Shown("SFXToggleOff"));
            // In this run the support purchase is declined. The settings dialog closes, and a
            // failure message replaces it.
            Do("click SupportPurchaseButton", "wait 3");
            Assert.True(Logged("Error: Product [my90s.iap.supportus], Purchase failed: PaymentDeclined"));
            Assert.Equal("购买失败", Text("MessageTitle"));
            Assert.Null(Find("SettingsDialog"));
            Do("click MessageOKButton", "wait 1.5");
            Assert.Null(Find("MessageDialog"));

            // The pref is set before Build so that the rebuilt settings dialog offers a reset.
            // Resetting clears all progress and brings back New Game.
            PlayerPrefs.SetInt("GamePlayedThrough", 1);
            Build(18, 70);
            Do("click SettingsButton", "wait 1.5", "click ResetProgressButton", "wait 2");
            Assert.Equal(0, Data.TotalCompletedLevel);
            Assert.True(Shown("NewGameButton"));
        }

        [Fact]
        public void RewardedAd_PaysTwentyWithDooberThenCooldown()
        {
            Map(0, 0);
            // A watched ad pays 20 and shows a doober, which is gone 2 s later along with the
            // dialog.
            Do("click TopNavWatchAdButton", "wait 1", "click YesButton", "wait 3.2");
            Assert.Equal(20, Data.MoneyBalance);
            Assert.True(Shown("Doober"));
            Do("wait 2");
            Assert.Null(Find("Doober"));
            Assert.Null(Find("YesNoDialog"));
            Assert.Equal("2 元 0 角", Text("MoneyText"));
            // The cooldown has only just started from 5 : 00, so the timer reads between 4 : 50
            // and 5 : 00, and the button is refused meanwhile.
            Assert.Matches("^(4 : 5\\d|5 : 00)$", Text("AdTimerText"));
            Assert.True(Shown("AdTimerFrame"));
            Assert.NotNull(Refused("TopNavWatchAdButton"));
        }

        [Fact]
        public void RestartButton_NoKeepsYesRestarts()
        {
            Build(3, 40);
            Do("click RestartButton", "wait 1");
            Assert.Equal("重新开始", Text("YesNoTitle"));
            // Tapping No keeps the 3 completed levels. Yes wipes the level count, the money and
            // the game record, so only New Game is offered.
            Do("click NoButton", "wait 1.5", "click RestartButton", "wait 1");
            Assert.Equal(3, Data.TotalCompletedLevel);
            Do("click YesButton", "wait 2");
            Assert.Equal(0, Data.TotalCompletedLevel);
            Assert.Equal(0, Data.MoneyBalance);
            Assert.False(Data.HasGameRecord);
            Assert.True(Shown("NewGameButton"));
            Assert.False(Shown("ContinueButton"));
        }
        [Fact]
        public void AllLevelsDone_PlayedThroughDialog()
        {
            // Level 18 is the last one. One Next tap on each row centres both on item 2, which is
            // the right match.
            Map(17, 500);
            Play("LevelNode18");
            Do("click TopNextButton", "wait 0.5", "click BottomNextButton", "wait 0.5", "click ConfirmMatchButton", "wait 5");
            Do("click ResultCorrectQuitButton", "wait 6", "click AwardOKButton", "wait 4");
            // The entry cost of level 18 is paid and then returned in the award with 10 more, so
            // 500 ends as 510.
            Assert.Equal(500 - GameScene.Cost(17) + GameScene.Cost(17) + 10, Data.MoneyBalance);
            Assert.Equal(18, Data.TotalCompletedLevel);
            // Completing all 18 levels sets GamePlayedThrough and shows a played-through message.
            Assert.True(PlayerPrefs.HasKey("GamePlayedThrough"));
            Assert.Equal("全部通关", Text("MessageTitle"));
            Do("click MessageOKButton", "wait 2");
            Assert.Null(Find("MessageDialog"));
            Assert.Equal(LevelStatus.Completed, Status("LevelNode18"));
        }

        [Fact]
        public void DebugPanel_MoneyAndZoneOneUnlock()
        {
            Map(0, 0);
            Do("click DebugButton");
            Assert.True(Shown("DebugPanel"));
            // The money button sets the balance to 500 from 0 and closes the debug panel, so the
            // panel must be reopened for each further button.
            Do("click DebugMoreMoneyButton");
            Assert.Equal(500, Data.MoneyBalance);
            Assert.Equal("50 元 0 角", Text("MoneyText"));
            Assert.False(Shown("DebugPanel"));
            Do("click DebugButton", "click DebugZeroMoneyButton");
            Assert.Equal(0, Data.MoneyBalance);
            // Zone-one unlock sets 10 completed levels and returns to the main menu. After
            // Continue, level 11 is unlocked on the second page.
            Do("click DebugButton", "click DebugUnlockZoneOneButton", "wait 1");
            Assert.Equal(10, Data.TotalCompletedLevel);
            Assert.True(Get<Canvas>("MainMenuCanvas").enabled);
            Do("click DebugCloseButton", "click ContinueButton", "wait 2");
            Assert.Equal(LevelStatus.Unlocked, Status("LevelNode11"));
            Assert.Equal(0, X("LevelPage2"));
        }

        static string[] Sfx()
        {
            // Several objects can be named SFXChannel at once, so this returns the clip names of
            // all of them that are still playing.
            return Engine.Objects.Where(g => g.name == "SFXChannel").Select(g => g.GetComponent<AudioSource>())
                .Where(a => a.isPlaying).Select(a => a.clip.name).ToArray();
        }

        [Fact]
        public void Sound_EffectsOnShortChannelsMusicFadesMutedSilent()
        {
            Map(0, 20);
            AudioSource theme = Get<AudioSource>("MenuMusicChannel"), field = Get<AudioSource>("PlayFieldMusicChannel");
            Assert.True(theme.isPlaying);
            Assert.False(field.isPlaying);
            Do("click TopNavWatchAdButton");
            // Each tap plays its own short effect: a click on opening, a close on No. After 1 s no
            // SFXChannel object remains.
            Assert.Equal(new[] { "ClickSFX" }, Sfx());
            Do("wait 1", "click NoButton");
            Assert.Equal(new[] { "CloseSFX" }, Sfx());
            Do("wait 1");
            Assert.Null(Find("SFXChannel"));
            // Entering a level stops the menu theme and starts the playfield music at full volume.
            Play("LevelNode01");
            Assert.False(theme.isPlaying);
            Assert.True(field.isPlaying);
            Assert.Equal(1, field.volume);
            Do("click ChoiceA");
            Assert.Contains("SelectSFX", Sfx());
            // This polls for up to 80 × 0.1 s, so the check holds however long the result takes to
            // arrive.
            for (int i = 0; i < 80 && Find("ResultDialog") == null; i++) Do("wait 0.1");
            Assert.Contains("CorrectSFX", Sfx());
            // Leaving the result brings the menu theme back at volume 1 and stops the playfield
            // music.
            Do("click ResultCorrectQuitButton", "wait 3");
            Assert.True(theme.isPlaying);
            Assert.Equal(1, theme.volume);
            Assert.False(field.isPlaying);

            // Both prefs are set to 0 before rebuilding, so the new scene starts muted and a tap
            // plays no effect.
            PlayerPrefs.SetInt("SFXToggleValue", 0);
            PlayerPrefs.SetInt("MusicToggleValue", 0);
            Build();
            Assert.True(Get<AudioSource>("MenuMusicChannel").mute);
            Do("click SettingsButton");
            Assert.Empty(Sfx());
        }

        static void WaitFor(string line)
        {
            // This waits for up to 300 steps of 0.05 s of game time, each with 10 ms of real sleep
            // so that the background HTTP thread can answer. It does not fail by itself: the
            // caller's asserts do.
            for (int i = 0; i < 300 && !Logged(line); i++) { Do("wait 0.05"); Thread.Sleep(10); }
        }

        [Fact]
        public void BundleConfig_NewSameMissingNewerAndNoBundle()
        {
            var listener = new HttpListener();
            // Binding to port 0 lets the OS choose a free port. The probe is then stopped so that
            // the HTTP listener can take that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The server lambda reads this variable on each request, so changing it later changes
            // what /config returns.
            string version = "0.4.0";
            System.Threading.Tasks.Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    // GetContext throws once the listener stops. The catch swallows that, and the
                    // loop then ends on IsListening.
                    try
                    {
                        var context = listener.GetContext();
                        string path = context.Request.Url.AbsolutePath;
                        // /page returns HTML in place of a config, /config returns JSON with the
                        // current version, and any other path gets a 404 with no body.
                        byte[] body = System.Text.Encoding.UTF8.GetBytes(path == "/page" ? "<html>no bundle</html>" : "{\"BundleConfig\":{\"Version\":\"" + version + "\"}}");
                        if (path != "/config" && path != "/page") context.Response.StatusCode = 404;
                        else context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
            void Run(string path, string line)
            {
                // Each run points the game at one server path through BUNDLE_CONFIG_URL, clears
                // the log and builds a fresh scene, then checks that no exception was logged.
                Environment.SetEnvironmentVariable("BUNDLE_CONFIG_URL", "http://127.0.0.1:" + port + path);
                UnityEngine.Debug.Lines.Clear();
                GameScene.Build();
                WaitFor(line);
                Do("wait 1");
                Assert.DoesNotContain(UnityEngine.Debug.Lines, l => l.StartsWith("Exception"));
            }
            try
            {
                Run("/config", "New Version detected: 0.4.0");
                Assert.True(Logged("New Version detected: 0.4.0"));
                // The first fetch saves the config to disk. A 404 on the next run must leave those
                // bytes unchanged.
                byte[] saved = File.ReadAllBytes(Dir + "/Bundles/assetbundleconfig");
                Run("/missing", "Error: ");
                Assert.True(Logged("Error: HTTP/1.1 404"));
                Assert.Equal(saved, File.ReadAllBytes(Dir + "/Bundles/assetbundleconfig"));
                // When the remote version equals the saved one, the local config is loaded and no
                // new version is reported. Raising the version to 0.5.0 is then detected.
                Run("/config", "Local bundle config loaded: 0.4.0");
                Assert.False(Logged("New Version detected"));
                version = "0.5.0";
                Run("/config", "New Version detected: 0.5.0");
                Assert.True(Logged("New Version detected: 0.5.0"));
                // An HTML body where a bundle config is expected ends in the AssetBundle load
                // failure.
                Run("/page", "Failed to load AssetBundle!");
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void Restart_KeepsMoneyProgressSettingsAdTimeAndItems()
        {
            Build(2, 0);
            // This muting, the ad tick, the 20 from the ad and the 2 erasers are the state that
            // must survive the new scene.
            Do("click SettingsButton", "wait 1.5", "click MusicToggle", "click SettingsCloseButton", "wait 1.5");
            Do("click ContinueButton", "wait 2", "click TopNavWatchAdButton", "wait 1", "click YesButton", "wait 4");
            Inventory.Instance.GainEraser(2);
            long adTick = Data.LastWatchAdTick;

            // NewScene replaces the running scene, so every value checked afterwards has to be
            // read back from storage.
            Engine.NewScene();
            GameScene.Build();
            Do("wait 2");
            Assert.True(Shown("ContinueButton"));
            Assert.Equal(20, Data.MoneyBalance);
            Assert.Equal(adTick, Data.LastWatchAdTick);
            Assert.True(Get<AudioSource>("MenuMusicChannel").mute);
            Assert.Equal(2, Inventory.Instance.GetEraserInventoryCount());
            Do("click ContinueButton", "wait 2");
            Assert.Equal(LevelStatus.Unlocked, Status("LevelNode03"));
            // The saved ad tick keeps the cooldown running, so the ad button is still disabled.
            Assert.False(Get<Button>("TopNavWatchAdButton").interactable);
        }

        [Fact]
        public void LayoutAndClickEffects_RectFitsEffectsVanish()
        {
            Build();
            RectTransform background = Get<RectTransform>("MenuBackground"), safe = Get<RectTransform>("SafeArea");
            // The offsets are read as x top, y left, z bottom and w right of the safe area, as the
            // two asserts below combine them.
            Vector4 o = safe.GetComponent<LayoutUpdater>().Offsets;
            for (int i = 0; i < 2; i++)
            {
                // The background is the safe area grown by its offsets and moved by half their
                // difference. With offsets (10, 20, 30, 40), the size grows by (60, 40) and the
                // position moves by (10, -10).
                Assert.Equal(safe.sizeDelta + new Vector2(o.y + o.w, o.x + o.z), background.sizeDelta);
                Assert.Equal(safe.anchoredPosition + new Vector2(o.w - o.y, o.x - o.z) / 2, background.anchoredPosition);
                // The second pass resizes the safe area and checks straight away, with no wait,
                // that the background has followed.
                safe.sizeDelta = new Vector2(500, 900);
            }
            Do("click SettingsButton");
            Assert.NotNull(Find("MenuClickEffect"));
            // The click effect lasts between 2.9 s and 3.1 s.
            Do("wait 2.9");
            Assert.NotNull(Find("MenuClickEffect"));
            Do("wait 0.2");
            Assert.Null(Find("MenuClickEffect"));
        }

        static Vector3 At(string name) { return Find(name).transform.position; }

        [Fact]
        public void BasicsScene_CubesMoveRelativeAndYoyoForever()
        {
            DemoScenes.BuildBasics();
            Do("wait 1");
            // After 1 s the cubes are at their start points. After 2 s each has moved by the same
            // offsets, (2, -2) for both, and at 11 s CubeA is back at its start, so the motion
            // keeps repeating.
            Assert.Equal(new Vector3(-5, 2, 0), At("CubeA"));
            Assert.Equal(new Vector3(1, 1, 0), At("CubeB"));
            Do("wait 1");
            Assert.Equal(new Vector3(-3, 0, 0), At("CubeA"));
            Assert.Equal(new Vector3(3, -1, 0), At("CubeB"));
            Do("wait 9");
            Assert.Equal(new Vector3(-5, 2, 0), At("CubeA"));
        }

        [Fact]
        public void SequencesScene_TwoSecondStepsFourYoyoLoopsEndAtStart()
        {
            DemoScenes.BuildSequences();
            Do("wait 1.5");
            // At 1.5 s the cube has risen fully to y 2 while x is still moving. By 2 s the step is
            // complete at (4, 2) with y scale 0.2 and rotation 135°.
            Assert.Equal(2, At("Cube").y, 3);
            Assert.InRange(At("Cube").x, 0.5f, 3.9f);
            Do("wait 0.5");
            Assert.Equal(new Vector3(4, 2, 0), At("Cube"));
            Assert.Equal(0.2f, Find("Cube").transform.localScale.y, 3);
            Assert.Equal(135, Find("Cube").transform.rotation.eulerAngles.y, 1);
            Do("wait 2");
            // Each two-second leg alternates between the origin and (4, 2). After all loops the
            // cube rests at the origin with its scale restored to 1.
            Assert.Equal(Vector3.zero, At("Cube"));
            Do("wait 2");
            Assert.Equal(new Vector3(4, 2, 0), At("Cube"));
            Do("wait 4", "wait 1");
            Assert.Equal(Vector3.zero, At("Cube"));
            Assert.Equal(1, Find("Cube").transform.localScale.y, 3);
        }
    }
}
