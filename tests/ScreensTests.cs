/*
 * Exercises the ball, road and song selection screens through host commands and direct calls on
 * their controllers. Ball tests follow a gacha spin: its price, the ball revealed, what closing
 * grants and when an early close is ignored. The scripted first draws for a new user and the
 * weighted draws come afterwards. Road tests check the locks by level and a selection shared
 * across screens, and the song test follows the gift countdown and its claim. Cells and Roads
 * count only active objects, so hidden entries are left out.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreensTests : GameTest
{
    static int Cells(InfinityScrollView list)
    {
        // Without an argument GetComponentsInChildren skips inactive children, so only shown cells
        // are counted.
        return list.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Cell "));
    }

    static RoadItemCtr[] Roads()
    {
        return Object.FindObjectsOfType<RoadItemCtr>(false);
    }

    [Fact]
    public void BallScreenShowsTheEquippedBallItsTypeTheListAndThePrice()
    {
        var screen = Run("load SelectBallScene", "screen");
        var ctrl = Find<SelectBallSceneCtrl>();
        Assert.Contains("lbBallViewType: Common", screen);
        Assert.Contains("lbPricePerSpin: 500", screen);
        Assert.Equal(Color.white, ctrl.lbBallViewType.color);
        // The equipped ball 1 is Common, in white, and its model is the container's first child.
        // All 10 balls are listed.
        Assert.Equal("Ball 1(Clone)", ctrl.ballContainer.GetChild(0).name);
        Assert.Equal(10, Cells(ctrl.ballScrollView));

        // Gaining ball 10 equips it: its Immortal type shows in red, the old model is hidden and
        // the new one is added as the second child.
        PlayerDataService.Instance.AddBallByGacha(10, false);
        Assert.Contains("lbBallViewType: Immortal", Run("screen"));
        Assert.Equal((Color)new Color32(255, 91, 91, 255), ctrl.lbBallViewType.color);
        Assert.False(ctrl.ballContainer.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Ball 10(Clone)", ctrl.ballContainer.GetChild(1).name);
    }

    [Fact]
    public void ASpinTakesThePriceRevealsAnUnownedBallAndGrantsItOnClose()
    {
        PlayerDataService.Instance.AddDiamond(600, true);
        Run("load SelectBallScene", "click SelectBallSceneCtrl.OnBuyBall");
        // The spin takes the price at once: 600 less 500 leaves 100.
        Assert.Equal(100, Player.diamond);
        var screen = Run("wait 1", "screen");
        var ctrl = Find<SelectBallSceneCtrl>();
        Assert.Contains("open: GachaLayer", screen);
        var drawn = ConfigManager.Instance.configBallData.GetAllBalls().Single(b => screen.Contains("lbGachaBallName: " + b.name));
        // The drawn ball is never ball 1, which is already owned. Its sprite name is its model id
        // less one.
        Assert.NotEqual(1, drawn.id);
        Assert.Contains("lbGachaBallExp: 500", screen);
        Assert.Equal("Ball" + (drawn.ballModelId - 1), ctrl.imgGachaBall.sprite.name);
        // While the gacha layer is open the ball model container is scaled to zero.
        Assert.Equal(Vector3.zero, ctrl.ballContainer.localScale);

        screen = Run("wait 1", "click SelectBallSceneCtrl.OnCloseBallGacha", "screen");
        Assert.DoesNotContain("GachaLayer", screen);
        // Closing grants the ball and its 500 exp, equips it and counts the spin. The next price
        // is 540, and the container is back to full size a second later.
        Assert.Contains("lbPricePerSpin: 540", screen);
        Assert.Equal(500, Player.exp);
        Assert.Equal(drawn.id, Player.settingPlayerData.ball);
        Assert.Contains(drawn.id, Player.ballList);
        Assert.Equal(1, Player.gameData.totalSpinBallGacha);
        Run("wait 1");
        Assert.Equal(Vector3.one, ctrl.ballContainer.localScale);
    }

    [Fact]
    public void WithoutThePriceTheShopOpensAndAnEarlyCloseGrantsNothing()
    {
        // With no diamonds the spin opens the shop and takes nothing.
        Assert.Contains("open: BuyDiamondLayer", Run("load SelectBallScene", "click SelectBallSceneCtrl.OnBuyBall", "screen"));
        Assert.Equal(0, Player.diamond);

        PlayerDataService.Instance.AddDiamond(500, true);
        // A close 0.6 seconds into the spin is ignored: the layer stays open, and neither the ball
        // nor the spin is recorded.
        Run("load SelectBallScene", "click SelectBallSceneCtrl.OnBuyBall", "wait 0.6", "click SelectBallSceneCtrl.OnCloseBallGacha");
        Assert.True(Find<SelectBallSceneCtrl>().gachaLayer.activeSelf);
        Assert.Equal(new[] { 1 }, Player.ballList);
        Assert.Equal(0, Player.gameData.totalSpinBallGacha);
    }

    [Fact]
    public void TabsSwitchBetweenBallsAndTheRoadList()
    {
        var screen = Run("load SelectBallScene", "click SelectBallSceneCtrl.OnClickRoad", "screen");
        var ctrl = Find<SelectBallSceneCtrl>();
        Assert.Contains("open: PanelRoad", screen);
        Assert.DoesNotContain("lbPricePerSpin", screen);
        Assert.Equal(4, Roads().Length);
        // The road tab previews the selected road, with the first of the four marked.
        Assert.Equal("Road0", ctrl.roadView.sprite.name);
        Assert.Equal(new[] { true, false, false, false }, Roads().Select(r => r.selectedObj.activeSelf));

        screen = Run("click SelectBallSceneCtrl.OnClickBall", "click SelectBallSceneCtrl.ShowEffectGetBall", "screen");
        Assert.DoesNotContain("PanelRoad", screen);
        Assert.Contains("lbPricePerSpin: 500", screen);
        var effect = ctrl.GetComponentInChildren<Animation>();
        Assert.True(effect.isPlaying);
        // The get-ball effect animation runs for about a second.
        Run("wait 1.1");
        Assert.False(effect.isPlaying);
        Assert.Null(ctrl.GetComponentInChildren<Outline>());
        Run("click SelectBallSceneCtrl.ShowEffectGetBall");
        Assert.True(effect.isPlaying);
        Assert.NotNull(ctrl.GetComponentInChildren<Outline>());
    }

    [Fact]
    public void RoadScreenShowsTheListThePreviewAndTheOwnedCount()
    {
        var screen = Run("load SelectRoadScene", "screen");
        Assert.Contains("lbRoadObtain: 1/4", screen);
        Assert.Equal(4, Roads().Length);
        Assert.Equal("Road0", Find<SelectRoadSceneCtrl>().roadView.sprite.name);
    }

    [Fact]
    public void SongScreenListsTheSongsAndCountsTheGiftDown()
    {
        var screen = Run("load SelectSongScene", "click GiftOfferCtrl.Show", "screen");
        // The gift counts down from 00:09. Changing the song leaves the 3 cells in place.
        Assert.Contains("lbCountDown: 00:09", screen);
        var list = Find<SelectSongSceneCtrl>().songScrollView;
        Assert.Equal(3, Cells(list));
        PlayerDataService.Instance.SetSong(2);
        Run("wait 0.1");
        Assert.Equal(3, Cells(list));

        screen = Run("wait 10", "screen");
        // Once the countdown ends, the label offers the 20-diamond claim and the gift animation
        // shows.
        Assert.Contains("lbCountDown: Claim +20", screen);
        Assert.Contains("GiftAnim", screen);

        screen = Run("click SelectSongSceneCtrl.OnGiftClicked", "click SelectSongSceneCtrl.OnGiftClicked", "wait 1", "screen");
        // Of the two clicks, only one pays the 20 diamonds. The next gift's countdown then starts
        // from 00:59.
        Assert.Equal(20, Player.diamond);
        Assert.Contains("timeGiftText: 00:00", screen);
        Assert.DoesNotContain("GiftOffer", screen);
        Assert.Contains("lbCountDown: 00:59", Run("click GiftOfferCtrl.Show", "screen"));
    }

    [Fact]
    public void TheKeysComeFromTheGameKeyPrefab()
    {
        Assert.Equal("local-game-key", GameConst.SecretKey);
        Assert.Equal("local-midi-key", GlobalKey.Instance.GetMidiKey());
    }

    int Spin()
    {
        // Opens the spin, waits past its reveal, closes it and returns the ball it equipped.
        Run("click SelectBallSceneCtrl.OnBuyBall true", "wait 2", "click SelectBallSceneCtrl.OnCloseBallGacha");
        return Player.settingPlayerData.ball;
    }

    [Fact]
    public void ScriptedTypesAreDrawnFirstThenTheWeightsDecide()
    {
        Random.InitState(3);
        // The scripted lock types 4 then 3 decide the first two draws. Ball 10 is the type-4 ball
        // here. The third draw falls to the weights, and ball 2's huge weight makes it win.
        MainGameManager.Instance.mainGameConfigs.GACHA_MAUNUAL_NEW_USER = new[] { 4, 3 };
        ConfigManager.Instance.configBallData.GetBallDataByID(2).weight = 1000000;
        Run("load SelectBallScene");
        Assert.Equal(10, Spin());
        Assert.Equal(3, ConfigManager.Instance.configBallData.GetBallDataByID(Spin()).type);
        Assert.Equal(2, Spin());
        // Ball 1 plus the three drawn make four owned balls.
        Assert.Equal(4, Player.ballList.Count);
    }

    [Fact]
    public void ALockedRoadShowsItsLevelAndAnUnlockedOneIsSelectedEverywhere()
    {
        Run("load SelectRoadScene");
        Roads()[2].OnClick();
        // Clicking the third road, which is locked, shows its level 4 requirement and keeps road 1
        // selected.
        Assert.Contains("lbNeedLevelUnlock: Reach level 4 to unlock", Run("screen"));
        Assert.Equal(1, Player.settingPlayerData.road);
        Assert.True(Roads()[2].lockObj.activeSelf);

        // 100 exp reaches level 2, which unlocks the second road.
        PlayerDataService.Instance.AddExp(100, true, false);
        Run("load SelectBallScene", "click SelectBallSceneCtrl.OnClickRoad");
        Assert.False(Roads()[1].lockObj.activeSelf);
        Roads()[1].OnClick();
        Assert.Equal(2, Player.settingPlayerData.road);
        // Selecting it adds it to the owned roads, and the ball screen's preview and marks follow
        // the same selection.
        Assert.Equal(new[] { 1, 2 }, Player.roadList);
        Assert.Equal("Road1", Find<SelectBallSceneCtrl>().roadView.sprite.name);
        Assert.Equal(new[] { false, true, false, false }, Roads().Select(r => r.selectedObj.activeSelf));
    }

    [Fact]
    public void TheGiftsWaitGoesOnWhileItIsHidden()
    {
        // The first gift's wait is shortened to one second.
        ConfigManager.Instance.configGiftData.GetGiftItemByIndex(0).wait = 1;
        Run("load SelectSongScene", "click GiftOfferCtrl.Show", "click GiftOfferCtrl.Hide", "wait 1");
        Assert.DoesNotContain("GiftOffer", Run("screen"));
        // A real second passes on top of the simulated wait while the offer is hidden, and the
        // claim is ready when it shows again.
        Thread.Sleep(1000);
        Assert.Contains("lbCountDown: Claim +20", Run("click GiftOfferCtrl.Show", "screen"));
    }
}
