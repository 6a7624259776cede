/*
 * Drives the PlayScene menu and the layers it opens through host commands, and checks both the
 * screen text and the saved player. The tests cover the HUD's level, exp and diamond labels and
 * its progress bar, and moving between scenes with the bottom bar. They also follow the result
 * coming back from a run and the menu layers: daily reward, permission, statistics, premium, quit,
 * message, challenge notice, shop, leaderboard and rate-us. Purchases fail unless the test sets
 * IAPService's answerPaid. Several tests restart the host on the same folder to check what the
 * save keeps.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// The last line of the screen output lists the open layers, as in "open: GameOver,
    /// LevelUpLayer".
    /// </summary>
    static string Open(string screen)
    {
        return screen.Split('\n').Last();
    }

    [Fact]
    public void HudShowsTheSavedPlayerAndAnimatesChanges()
    {
        Player.level = 2;
        Player.exp = 150;
        Player.diamond = 30;
        var screen = Run("load PlayScene", "screen");
        Assert.Contains("lbLevel: 2", screen);
        Assert.Contains("lbProgressExp: 150", screen);
        Assert.Contains("lbProgressExpNextLevel: /300", screen);
        Assert.Contains("lbDiamond: 30", screen);
        // Level 2 spans 100..300 exp: 50 of 200 fill a quarter of the 400-wide bar.
        var bar = HUDSceneCtrl.Instance.progressBarValue.rectTransform;
        Assert.Equal(100, bar.sizeDelta.x);

        // The new 450 exp falls in level 3's span of 300 to 600. 150 of 300 fills half the
        // 400-wide bar, which is 200, reached once the 3-second animation ends.
        PlayerDataService.Instance.AddDiamond(20, true);
        PlayerDataService.Instance.AddExp(300, true, false);
        screen = Run("wait 3", "screen");
        Assert.Contains("lbDiamond: 50", screen);
        Assert.Contains("lbLevel: 3", screen);
        Assert.Contains("lbProgressExp: 450", screen);
        Assert.Contains("lbProgressExpNextLevel: /600", screen);
        Assert.Contains("LevelUpLayer", Open(screen));
        Assert.Equal(200, bar.sizeDelta.x);
    }

    [Fact]
    public void BottomBarLoadsEachSceneWithOneHud()
    {
        Run("load PlayScene");
        var hud = HUDSceneCtrl.Instance;
        int played = 0;
        hud.EventPlayScene += () => played++;
        // Each entry holds the bottom-bar handler, the scene it loads, the index of its button and
        // the camera's yaw for that scene.
        var buttons = new[] { ("OnSelectBallClicked", "SelectBallScene", 0, -90f), ("OnPlayClicked", "PlayScene", 1, 0f), ("OnSelectSongClicked", "SelectSongScene", 2, 60f), ("OnSelectRoadClicked", "SelectRoadScene", 3, -60f), ("OnSettingClicked", "SettingScene", 4, 90f) };
        foreach (var (method, scene, index, yaw) in buttons)
        {
            Run("click HUDSceneCtrl." + method, "wait 1");
            var screen = Run("screen");
            Assert.StartsWith("scene " + scene, screen);
            // The HUD is carried across scene loads as one and the same instance, never
            // duplicated.
            Assert.Same(hud, HUDSceneCtrl.Instance);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<HUDSceneCtrl>(true));
            // The selected button's sprite is "On" plus its index, and the other four start with
            // "Off".
            Assert.Equal("On" + index, hud.bottomButtonImages[index].sprite.name);
            Assert.Equal(4, hud.bottomButtonImages.Count(i => i.sprite.name.StartsWith("Off")));
            // Both yaws are read back through eulerAngles so that negative angles compare in the 0
            // to 360 range: -90 becomes 270.
            Assert.Equal(Quaternion.Euler(0, yaw, 0).eulerAngles.y, MainCameraUICtrl.Instance.transform.eulerAngles.y, 1);
        }
        // Only the Play button raises EventPlayScene, once in the five clicks.
        Assert.Equal(1, played);
    }

    [Fact]
    public void ComingBackFromARunKeepsItsResultAndShowsTheNewBalance()
    {
        Player.gameData.totalGamePlay = 2;
        Player.diamond = 5;
        Player.exp = 95;
        var screen = Run("load PlayScene", "load Gameplay", "wait 3", "screen");
        // The HUD labels are absent from the Gameplay screen.
        Assert.DoesNotContain("lbDiamond", screen);
        // The run's 10 exp reach level 2: the run's own level-up layer opens, not the HUD's too.
        screen = Run("hit diamond", "hit diamond", "net off", "hit obstacle", "wait 3", "screen");
        Assert.Equal("open: GameOver, LevelUpLayer", Open(screen).Trim());
        Run("click GameOverCtrl.OnHome", "wait 3");
        screen = Run("screen");
        // The balance goes from 5 to 6. The game count reaches 3, so rate-us opens on return.
        Assert.StartsWith("scene PlayScene", screen);
        // Two diamonds caught, one taken back by the crash.
        Assert.Equal(1, MainGameManager.Instance.resultGamePlayData.diamond);
        Assert.Contains("lbDiamond: 6", screen);
        Assert.Contains("RateUsLayer", Open(screen));
    }

    [Fact]
    public void MenuLayersOpenFromTheHud()
    {
        // A reward last claimed 25 hours ago is due.
        Player.dailyRewardData.lastTimeGetReward = DateTime.Now.AddHours(-25).Ticks;
        Run("load PlayScene", "click HUDSceneCtrl.CheckDailyReward", "click HUDSceneCtrl.CheckAndroidPermission");
        Assert.Equal(new[] { "DailyRewardLayer", "PermissionLayer" }, Scenes.OpenLayers());
        // After the reward is claimed and the permission denied, checking again opens neither
        // layer.
        Run("click DailyRewardLayerCtrl.Hide", "click PermissionAndroidLayerCtrl.OnDeny", "click HUDSceneCtrl.CheckDailyReward", "click HUDSceneCtrl.CheckAndroidPermission");
        Assert.Empty(Scenes.OpenLayers());

        var result = new ResultGamePlayData { score = 40, diamond = 3, swicthCount = 7 };
        // Feeding one result through the three statistic calls gives a game count of 1, a best
        // score of 40 and 7 switches.
        PlayerDataService.Instance.AddResultTotal(result);
        PlayerDataService.Instance.AddResultScore(result);
        PlayerDataService.Instance.AddResultAverageScore(result);
        var screen = Run("click HUDSceneCtrl.ShowStatisticLayer", "screen");
        Assert.Contains("lbTotalGamePlay: 1", screen);
        Assert.Contains("lbBestScore: 40", screen);
        Assert.Contains("lbTotalSwitch: 7", screen);
        Run("click StatisticLayerCtrl.Hide", "click HUDSceneCtrl.ShowPremiumLayer", "click HUDSceneCtrl.ShowQuitGameLayer");
        Assert.Equal(new[] { "PremiumLayer", "QuitGameLayer" }, Scenes.OpenLayers());
        Run("click PremiumLayerCtrl.Hide", "click QuitGameLayerCtrl.OnQuit", "click QuitGameLayerCtrl.Hide");
        // OnQuit is what requests the quit. The Hide that follows only closes the layer.
        Assert.True(Application.quitRequested);

        bool dismissed = false;
        HUDSceneCtrl.Instance.ShowMessageLayer(LanguagePackage.BUY_SUCCESS, () => dismissed = true);
        screen = Run("screen");
        Assert.Contains("messageText: Purchase successful", screen);
        Assert.Equal(new[] { "MessageLayer" }, Scenes.OpenLayers());
        Run("click MessageLayerCtrl.OnClose");
        // Closing the message runs the callback passed to ShowMessageLayer.
        Assert.True(dismissed);
        Assert.Empty(Scenes.OpenLayers());
    }

    [Fact]
    public void ChallengeNoticeShowsTheCompletedAndNextChallengeAndGrantsItsExp()
    {
        Player.challengeData.currentChallengeId = 2;
        // With challenge 2 as current, the notice shows 2 complete and 3 next. Hiding it at once
        // leaves it open and grants nothing yet.
        var screen = Run("load PlayScene", "click HUDSceneCtrl.ShowChallengeNotiLayer", "click ChallengeNotiLayerCtrl.Hide", "screen");
        Assert.Contains("lbChallengeCompleteName: Challenge 2 complete", screen);
        Assert.Contains("lbRewardDiamond: +100", screen);
        Assert.Contains("lbChallengeCompleteDescription: Collect 20 diamonds in one run", screen);
        Assert.Contains("lbChallengeNextName: Challenge 3 unlocked", screen);
        Assert.Contains("lbChallengeDescription: Score 300 points in one run", screen);
        Assert.Contains("ChallengeNotiLayer", Open(screen));
        Assert.Equal(0, Player.exp);

        screen = Run("wait 5", "click ChallengeNotiLayerCtrl.Hide", "click ChallengeNotiLayerCtrl.Hide", "wait 1", "screen");
        Assert.DoesNotContain("ChallengeNotiLayer", Open(screen));
        // After 5 seconds the hides close it and grant its 100 exp, which reaches level 2's goal
        // of 100.
        Assert.Equal(100, Player.exp);
        Assert.Equal(2, Player.level);
    }

    [Fact]
    public void ChallengeNoticePastTheLastShowsTheMaxStrings()
    {
        // Challenge 5 is treated as past the last one, so the next-challenge labels show the final
        // texts.
        Player.challengeData.currentChallengeId = 5;
        var screen = Run("load PlayScene", "click HUDSceneCtrl.ShowChallengeNotiLayer", "screen");
        Assert.Contains("lbChallengeCompleteName: Challenge 5 complete", screen);
        Assert.Contains("lbChallengeNextName: All challenges complete", screen);
        Assert.Contains("lbChallengeDescription: More challenges coming soon", screen);
    }

    [Fact]
    public void DiamondShopShowsPricesRewardsAVideoAndFailsUnpaidPurchases()
    {
        var screen = Run("load PlayScene", "click HUDSceneCtrl.OnBuyDiamondClicked", "screen");
        Assert.Contains("price500DiamondText: $0.99", screen);
        Assert.Contains("priceVipPassText: $0.99", screen);
        Assert.Contains("content50DiamondText: Get 50 diamonds", screen);
        // The 50-diamond pack is granted without a paid purchase.
        Run("click BuyDiamondLayerCtrl.Buy50Diamond");
        Assert.Equal(50, Player.diamond);

        // answerPaid is false by default, so every paid item fails with a message over the shop,
        // and the loop closes it each time.
        foreach (var buy in new[] { "OnRemoveAds", "BuyAllIap", "Buy500Diamond", "Buy1500Diamond", "BuyAllSongs", "BuyAllBalls" })
        {
            screen = Run("click BuyDiamondLayerCtrl." + buy, "screen");
            Assert.Contains("messageText: Purchase failed", screen);
            Assert.Equal(new[] { "BuyDiamondLayer", "MessageLayer" }, Scenes.OpenLayers());
            Run("click MessageLayerCtrl.OnClose");
        }
        // A SendMessage click carrying UnClockSongs throws rather than unlocking the songs.
        Assert.Throws<ArgumentException>(() => Run("click BuyDiamondLayerCtrl.SendMessage UnClockSongs"));
        Assert.Equal(50, Player.diamond);
        Assert.False(Player.isPremiumGame);
        Assert.DoesNotContain(true, Player.IapDictionary.Values);
        // Nothing paid was granted: the balance is still 50, no premium or pack is owned and only
        // song 1 is in the list.
        Assert.Equal(new[] { 1 }, Player.songList);
    }

    [Fact]
    public void LeaderBoardFromTheMenuSendsNoScore()
    {
        Player.gameData.bestScore = 12345;
        var before = LeaderBoardRequest.Instance.GetEachSongRanking(2).Select(u => u.score).ToList();
        var screen = Run("load PlayScene", "click HUDSceneCtrl.OnShowLeaderBoard 2", "screen");
        Assert.Contains("LeaderBoard", Open(screen));
        // Opening the leaderboard from the menu leaves song 2's ranking unchanged and does not
        // show the saved best score.
        Assert.Equal(before, LeaderBoardRequest.Instance.GetEachSongRanking(2).Select(u => u.score));
        Assert.DoesNotContain("12345", screen);
    }

    [Theory]
    [InlineData(23, false, 3)]
    [InlineData(25, true, 3)]
    [InlineData(49, true, 0)]
    public void DailyRewardIsDueAfterADayAndTheStreakResetsAfterTwo(int hours, bool shown, int streak)
    {
        Player.dailyRewardData.lastTimeGetReward = DateTime.Now.AddHours(-hours).Ticks;
        Player.dailyRewardData.currentDailyReward = 3;
        Run("load PlayScene", "click HUDSceneCtrl.CheckDailyReward");
        Assert.Equal(shown, Scenes.OpenLayers().Contains("DailyRewardLayer"));
        Assert.Equal(streak, Player.dailyRewardData.currentDailyReward);
    }

    [Theory]
    [InlineData(2, 30)]
    [InlineData(9, 100)]
    public void ClaimingTheDailyRewardGivesTheStreakDaysDiamondsOnce(int streak, int reward)
    {
        Player.dailyRewardData.lastTimeGetReward = DateTime.Now.AddHours(-25).Ticks;
        Player.dailyRewardData.currentDailyReward = streak;
        var screen = Run("load PlayScene", "click HUDSceneCtrl.CheckDailyReward", "screen");
        Assert.Contains("lbCurrentDailyReward: " + reward, screen);
        Run("click DailyRewardLayerCtrl.Hide");
        // Claiming pays the streak day's diamonds (30 on day 2, 100 on day 9) and moves the streak
        // up by one.
        Assert.Equal((reward, streak + 1), (Player.diamond, Player.dailyRewardData.currentDailyReward));

        // After a restart the reward is not due again, so the claim time was saved.
        Host.Start(dataDir);
        Run("load PlayScene", "click HUDSceneCtrl.CheckDailyReward");
        Assert.DoesNotContain("DailyRewardLayer", Scenes.OpenLayers());
    }

    [Theory]
    [InlineData(0, false, false)]
    [InlineData(3, false, true)]
    [InlineData(4, false, false)]
    [InlineData(6, true, false)]
    public void RateUsOpensEveryThirdGameUntilRated(int games, bool rated, bool shown)
    {
        Player.gameData.totalGamePlay = games;
        if (rated) PlayerPrefs.SetInt("RATEUS", 1);
        Run("load PlayScene");
        Assert.Equal(shown, Scenes.OpenLayers().Contains("RateUsLayer"));
    }

    [Fact]
    public void SeveralLevelsAtOnceEndTheBarAtTheShareOfTheNewLevel()
    {
        Run("load PlayScene");
        // 650 exp from zero passes 100, 300 and 600 in one step, to level 4.
        PlayerDataService.Instance.AddExp(650, true, false);
        Run("wait 5");
        // Level 4 spans 600..1000 exp: 50 of 400 fill an eighth of the bar.
        Assert.Equal(50, HUDSceneCtrl.Instance.progressBarValue.rectTransform.sizeDelta.x);
        Assert.Equal("4", HUDSceneCtrl.Instance.lbLevel.text);
    }

    [Fact]
    public void OwnedPacksUnlockEverythingWhenTheShopOpens()
    {
        // Owning only the VIP pass is enough: opening the shop unlocks all 10 balls, 4 roads and 3
        // songs and sets the matching purchase flags.
        Player.IapDictionary["com.evvezo.galaxyrun.vippass"] = true;
        Run("load PlayScene", "click HUDSceneCtrl.ShowBuyDiamondLayer");
        Assert.Equal(Enumerable.Range(1, 10), Player.ballList.OrderBy(i => i));
        Assert.Equal(new[] { 1, 2, 3, 4 }, Player.roadList.OrderBy(i => i));
        Assert.Equal(new[] { 1, 2, 3 }, Player.songList.OrderBy(i => i));
        Assert.True(Player.IapPurchase.IsVipPass && Player.IapPurchase.IsBuyBalls && Player.IapPurchase.IsBuySongs);
    }

    [Fact]
    public void APaidPackIsKeptByThePurchaseServer()
    {
        Run("load PlayScene", "click HUDSceneCtrl.OnBuyDiamondClicked");
        IAPService.Instance.answerPaid = true;
        string screen;
        try
        {
            Run("click BuyDiamondLayerCtrl.BuyAllSongs");
            screen = Run("screen");
        }
        finally
        {
            // answerPaid goes back to false in a finally block, so a failed assertion cannot leave
            // purchases succeeding.
            IAPService.Instance.answerPaid = false;
        }
        Assert.Contains("messageText: Purchase successful", screen);
        Assert.Equal(new[] { 1, 2, 3 }, Player.songList);

        // The player's save is lost; the purchase server gives the pack back.
        PlayerPrefs.DeleteKey("PLAYER_DATA");
        PlayerPrefs.Save();
        Host.Start(dataDir);
        Run("load PlayScene", "click HUDSceneCtrl.OnBuyDiamondClicked");
        Assert.True(Player.IapDictionary["com.evvezo.galaxyrun.collectionpack"]);
        Assert.Equal(new[] { 1, 2, 3 }, Player.songList);
    }
}
