// The rules the jobs rest on, related cases grouped in one test each.
using System;
using Obdevia.Games.My90s;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Player;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Checks the rules under the game jobs directly: money formatting, map page arithmetic, the ad
    /// cooldown clamp, inventory counting, support purchase payout and rewarded-ad outcomes. Most
    /// tests build the scene first so that Data and the controller singletons exist.
    /// </summary>
    public class RuleTests : GameTest
    {
        [Fact]
        public void GameUtility_SplitsMoneyGreedilyAndFormatsMoneyAndCooldown()
        {
            // 88 splits into six 1s.
            Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, GameUtility.ExchangeMoney(88));
            // Money is in tenths: 37 becomes 3 元 7 角, and a value under 10 shows only 角. The
            // cooldown prints minutes and zero-padded seconds, so 125 becomes 2 : 05.
            Assert.Equal("3 元 7 角", GameUtility.MoneyToString(37));
            Assert.Equal("7 角", GameUtility.MoneyToString(7));
            Assert.Equal("2 : 05", GameUtility.CoolDownTimeString(125));
            Assert.Equal("4 : 59", GameUtility.CoolDownTimeString(299));
        }

        [Fact]
        public void MegaLevelController_PageWalksAtPageEdges()
        {
            Build();
            // completed levels, then page and slot of the playable level and of the last completed one
            int[,] cases = { { 0, 0, 0, 0, -1 }, { 10, 1, 0, 0, 9 }, { 18, 1, 7, 1, 7 } };
            for (int i = 0; i < cases.GetLength(0); i++)
            {
                Data.TotalCompletedLevel = cases[i, 0];
                Assert.Equal(cases[i, 1], MegaLevelController.GetPagination(out int slot));
                Assert.Equal(cases[i, 2], slot);
                // The overload without an out parameter must return the same page.
                Assert.Equal(cases[i, 1], MegaLevelController.GetPagination());
                Assert.Equal(cases[i, 3], MegaLevelController.GetPreviousLevelPagination(out int prev));
                Assert.Equal(cases[i, 4], prev);
            }
        }

        [Fact]
        public void AdController_CooldownClampsToZeroAndFullTime()
        {
            Build();
            long now = DateTime.UtcNow.Ticks;
            // 120 s after a watch, 300 - 120 = 180 seconds remain. The range allows for time
            // passing during the call.
            Data.LastWatchAdTick = now - TimeSpan.FromSeconds(120).Ticks;
            Assert.InRange(AdController.Instance.AdCoolDownTime, 179, 180);
            // An hour-old watch clamps to 0, and a tick in the future clamps to the full 300.
            Data.LastWatchAdTick = now - TimeSpan.FromHours(1).Ticks;
            Assert.Equal(0, AdController.Instance.AdCoolDownTime);
            Data.LastWatchAdTick = now + TimeSpan.FromHours(1).Ticks;
            Assert.Equal(300, AdController.Instance.AdCoolDownTime);
        }

        [Fact]
        public void InventoryData_CountsGainsAndUsesIgnoringItemsNeverGained()
        {
            var data = new InventoryData();
            // Using an item that was never gained leaves its count at 0. After that, 2 + 3 - 1
            // gives 4.
            data.UseItem(ItemName.Eraser);
            Assert.Equal(0, data.ItemCount(ItemName.Eraser));
            data.GainItem(ItemName.Eraser, 2);
            data.GainItem(ItemName.Eraser, 3);
            data.UseItem(ItemName.Eraser);
            Assert.Equal(4, data.ItemCount(ItemName.Eraser));
        }

        [Fact]
        public void SupportPurchase_PaidGivesAwardDialogAndThreeHundred()
        {
            Build(0, 10);
            Do("click SettingsButton", "wait 1.5", "click SupportPurchaseButton");
            // The test completes the purchase by hand. The 300 is held until OK is tapped, taking
            // the balance from 10 to 310, and no message dialog remains.
            UnityPurchasing.CompletePurchaseForTest("my90s.iap.supportus");
            Do("wait 1.5");
            Assert.Null(Find("SettingsDialog"));
            Assert.Equal("感谢支持", Text("AwardTitle"));
            Assert.Equal(10, Data.MoneyBalance);
            Do("click AwardOKButton", "wait 1.5");
            Assert.Equal(310, Data.MoneyBalance);
            Assert.Null(Find("AwardDialog"));
            Assert.Null(Find("MessageDialog"));
        }

        [Fact]
        public void RewardedAd_SkippedRestartsCooldownFailedChangesNothing()
        {
            Map(0, 0);
            // A skipped ad pays nothing but still restarts the full cooldown, and it shows no
            // doober.
            Advertisement.NextResult = ShowResult.Skipped;
            Do("click TopNavWatchAdButton", "wait 1", "click YesButton", "wait 4.5");
            Assert.Equal(0, Data.MoneyBalance);
            Assert.InRange(AdController.Instance.AdCoolDownTime, 295, 300);
            Assert.Null(Find("Doober"));
            Assert.Null(Find("YesNoDialog"));

            // Clearing the tick ends the cooldown so the ad can be tried again. A failed ad leaves
            // both the money and the tick at 0.
            Data.LastWatchAdTick = 0;
            Advertisement.NextResult = ShowResult.Failed;
            Do("wait 1", "click TopNavWatchAdButton", "wait 1", "click YesButton", "wait 4.5");
            Assert.Equal(0, Data.MoneyBalance);
            Assert.Equal(0, Data.LastWatchAdTick);
            Assert.Null(Find("YesNoDialog"));
        }
    }
}
