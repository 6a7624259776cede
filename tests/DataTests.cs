/*
 * Checks the player-data and config services without loading a scene: the weighted gacha pick, the
 * first HUD values, a save read back after a restart, exp crossing levels, the growing spin price,
 * and the list of balls still left to draw. Every test starts from the fresh host and empty save
 * folder that GameTest gives it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void GachaPicksIndexesInProportionToTheirWeights()
    {
        // Seeding makes the 3000 draws repeatable. Weights 600, 300 and 100 out of 1000 expect
        // 1800, 900 and 300 hits, and the ranges allow 150, 150 and 100 either way.
        Random.InitState(7);
        var counts = new int[3];
        for (int i = 0; i < 3000; i++)
        {
            counts[GachaManager.Instance.GetResultGacha(new List<int> { 100, 600, 300 })]++;
        }
        // Weights are sorted descending first: 600, 300, 100.
        Assert.InRange(counts[0], 1650, 1950);
        Assert.InRange(counts[1], 750, 1050);
        Assert.InRange(counts[2], 200, 400);
        // With one weight the only possible index is 0.
        Assert.Equal(0, GachaManager.Instance.GetResultGacha(new List<int> { 5 }));
    }

    [Fact]
    public void HudShowsANewPlayersLevelExpGoalAndDiamonds()
    {
        var screen = Run("load PlayScene", "screen");
        Assert.Contains("lbLevel: 1", screen);
        Assert.Contains("lbProgressExpNextLevel: /100", screen);
        Assert.Contains("lbDiamond: 0", screen);
    }

    [Fact]
    public void ASaveIsReadBackByAFreshService()
    {
        PlayerDataService.Instance.AddDiamond(70, true);
        PlayerDataService.Instance.SetSong(3);
        // Restarting the host on the same folder and reading through a newly built service shows
        // that the diamonds and song set above reached the save, while the VIP pass stays unowned.
        Host.Start(dataDir);
        var player = new PlayerDataService().GetPlayerData();
        Assert.Equal(70, player.diamond);
        Assert.Equal(3, player.settingPlayerData.song);
        Assert.False(player.IapDictionary["com.evvezo.galaxyrun.vippass"]);
    }

    [Fact]
    public void ExpAcrossOneAndSeveralLevelsFiresTheLevelEvents()
    {
        var service = PlayerDataService.Instance;
        var events = new List<string>();
        service.onExpChange += () => events.Add("exp");
        service.onExpChangeReachNewLevel += (levels, offset) => events.Add("new " + levels + " " + offset);
        service.onLevelChange += () => events.Add("level");

        // Trace: 60 exp stays below 100 and raises only the plain exp event. 120 passes 100 with
        // 20 over, giving one level. 620 passes 300 and 600 with 20 over, giving two levels at
        // once. The plain exp event does not fire on the calls that reach a level.
        service.AddExp(60, false, false);
        service.AddExp(60, false, false);
        service.AddExp(500, false, false);

        // Cumulative goals: level 2 at 100, 3 at 300, 4 at 600.
        Assert.Equal(new[] { "exp", "new 1 20", "level", "new 2 20", "level" }, events);
        Assert.Equal(4, Player.level);
    }

    [Fact]
    public void TheSpinPriceGrowsWithEachSpin()
    {
        var service = PlayerDataService.Instance;
        // The price is 500 with no spins and 580 after two. ScreensTests sees 540 after one, so
        // each spin adds 40.
        Assert.Equal(500, service.GetDiamonPerSpin());
        service.AddGachaSpinCount(false);
        service.AddGachaSpinCount(false);
        Assert.Equal(580, service.GetDiamonPerSpin());
        // The spin's exp is 500 with no spins in ScreensTests and 700 after two here.
        Assert.Equal(700, service.GetExpPerSpin());
    }

    [Fact]
    public void RemainingBallsLeaveOutOwnedOnesAndComeHeaviestFirst()
    {
        var balls = ConfigManager.Instance.configBallData;
        // The player owns ball 1 from the start, and this adds 4, so neither may be left to draw.
        PlayerDataService.Instance.AddBallByGacha(4, false);
        var remain = balls.GetGachaBallsRemain();
        Assert.DoesNotContain(remain, b => b.id == 1 || b.id == 4);
        // GetWeightList must return the weights of exactly the given balls, largest first, the
        // order the gacha pick sorts them into.
        Assert.Equal(remain.Select(b => b.weight).OrderByDescending(w => w), balls.GetWeightList(remain));
        // Filtering by lock type keeps the config order: the unowned mythical balls are 6 and 7,
        // and the only unowned rare ball is 5.
        Assert.Equal(new[] { 6, 7 }, balls.GetGachaBallsRemainWithType(BALL_LOCK_TYPE.MYTHICAL).Select(b => b.id));
        Assert.Equal(new[] { 5 }, balls.GetGachaBallsRemainWithType(BALL_LOCK_TYPE.RARE).Select(b => b.id));
    }
}
