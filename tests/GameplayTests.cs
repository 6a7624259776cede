/*
 * Plays the Gameplay scene through host commands and checks the run that results. The commands
 * used are load, wait, press, hit, pass, click, net, background and screen. The tests read the run
 * counters in GamePlayDataCtrl, the stamina view, the names of the open layers and the saved
 * player. A player with no recorded game gets the tutorial layer three seconds after loading.
 * Returning records one game first, so the run starts without the tutorial.
 */
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayTests : GameTest
{
    static GamePlayDataCtrl Data => GamePlayDataCtrl.Instance;

    /// <summary>
    /// Joins the open layer names with ", ", and gives "" when none is open, which the tests
    /// compare against.
    /// </summary>
    static string Open => string.Join(", ", Scenes.OpenLayers());

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Counts the sources currently playing the track's song, so a run that started the song twice
    /// shows 2 rather than 1.
    /// </summary>
    static int SongsPlaying => Object.FindObjectsOfType<AudioSource>(true).Count(s => s.isPlaying && s.clip == Find<InfiniteTrack>()._currentSong);

    static bool MusicPlays => SongsPlaying > 0;

    string Returning(params string[] lines)
    {
        // One recorded game makes the player count as returning, so no tutorial layer opens after
        // the 3-second wait.
        Player.gameData.totalGamePlay = 1;
        Run("load Gameplay", "wait 3");
        return Run(lines);
    }

    string Times(int count, string line)
    {
        return Run(Enumerable.Repeat(line, count).ToArray());
    }

    [Fact]
    public void PressSwitchesLanesButNotUnderTheStaminaTutorial()
    {
        Run("load Gameplay", "wait 3", "click TutorialLayerCtrl.OnClick", "press", "wait 0.1");
        var ball = Find<BallController>().transform;
        float x = ball.localPosition.x;
        Run("press", "wait 0.1");
        // Each press mirrors the ball across the centre: the lane sits 2.5 units out on either
        // side, checked to 3 decimal places.
        Assert.Equal(2.5f, Mathf.Abs(x), 3);
        Assert.Equal(-x, ball.localPosition.x, 3);

        // The third miss opens the stamina tutorial. A press while it is open must not move the
        // ball, so only the first two presses count as switches.
        Times(3, "hit miss");
        Assert.Equal("StaminaTutorial, BtnStaminaTutorial", Open);
        Run("press", "wait 0.1");
        Assert.Equal(-x, ball.localPosition.x, 3);
        Assert.Equal(2, Data.swicthCount);
    }

    [Fact]
    public void DiamondsScoreAndFeedStaminaAndMissesDrainItToTheEnd()
    {
        Returning("hit miss", "hit miss", "hit diamond");
        // Each diamond adds 10 to the score, as the GameOver test also traces.
        Assert.Equal((1, 10, 85), (Data.diamondCount, Data.score, StaminaView.Instance.CurrentPercentShow));

        // 85 falls by 20 a miss: zero at the fifth.
        Times(4, "hit miss");
        // After four more misses 5 stamina remains, so no layer opens yet.
        Assert.Equal("", Open);
        var screen = Run("hit miss", "screen");
        Assert.Equal("ReviveLayer", Open);
        Assert.Contains("reasonText: You ran out of stamina", screen);
    }

    [Fact]
    public void PassingAnObstacleScoresAndPlacesTheNextPair()
    {
        var screen = Returning("pass", "screen");
        // ObstaclePassed reads 1 at the start of a run, as the replay below shows, so one pass
        // makes it 2 and adds 5 to the score.
        Assert.Equal((2, 5), (BallLastScan.Instance.ObstaclePassed, Data.score));
        Assert.Contains("Number: 11", screen);
        Assert.DoesNotContain("Number: 1\n", screen);
        // After the pass the track still holds 20 active obstacles.
        Assert.Equal(20, Find<InfiniteTrack>().obstaclesHolder.Cast<Transform>().Count(c => c.gameObject.activeSelf));

        // A replay that resets the score places the obstacles from the first again.
        screen = Run("click InfiniteTrack.ReplayGamePlay true", "wait 1", "screen");
        Assert.Equal((1, 0), (BallLastScan.Instance.ObstaclePassed, Data.score));
        Assert.Contains("Number: 1\n", screen);
    }

    [Fact]
    public void AnObstacleTakesADiamondBackAndTheReviveCountsDownToGameOver()
    {
        // Two diamonds score 20. The obstacle takes back one diamond and 10 points and opens the
        // revive with a countdown from 5.
        var screen = Returning("hit diamond", "hit diamond", "hit obstacle", "screen");
        Assert.Equal((1, 10), (Data.diamondCount, Data.score));
        Assert.Contains("countDownText: 5", screen);
        Assert.Contains("reasonText: You hit an obstacle", screen);

        // The countdown lasts five seconds: the revive layer is still open at 4.9 and has become
        // GameOver by 5.1.
        Run("wait 4.9");
        Assert.Equal("ReviveLayer", Open);
        screen = Run("wait 0.2", "screen");
        Assert.Equal("GameOver", Open);
        Assert.Contains("reasonDieTMP: You hit an obstacle", screen);
    }

    [Fact]
    public void TheReviveVideoBringsTheBallBackOnce()
    {
        Returning("hit diamond", "hit obstacle", "click ReviveLayerCtrl.OnWatchVideo");
        Assert.Equal("", Open);
        Assert.Equal(1, Data.diamondCount);
        Assert.All(Find<BallController>().model, r => Assert.True(r.gameObject.activeSelf));
        // Three seconds after the revive the track moves again, the song plays and stamina is
        // full.
        Run("wait 3");
        Assert.True(Find<CurvyController>().IsPlaying);
        Assert.True(MusicPlays);
        Assert.Equal(100, StaminaView.Instance.CurrentPercentShow);

        // A second crash in the same run skips the revive and ends it.
        Run("hit obstacle");
        Assert.Equal("GameOver", Open);
    }

    [Fact]
    public void GameOverShowsAndPushesTheRunDoublesItsDiamondsAndGoesHome()
    {
        // Three diamonds (30) and a pass (5), then a crash takes one diamond and 10 back.
        var screen = Returning("hit diamond", "hit diamond", "hit diamond", "pass", "hit obstacle", "wait 5.1", "screen");
        Assert.Contains("highScoreTMP: 25", screen);
        Assert.Contains("diamondTMP: 2", screen);
        // The run is saved: the game count goes from 1 to 2, the best score becomes 25 and the 2
        // kept diamonds reach the balance.
        Assert.Equal((2, 2, 25), (Player.gameData.totalGamePlay, Player.diamond, Player.gameData.bestScore));

        // Doubling pays the 2 run diamonds again, so the balance goes from 2 to 4, and the
        // leaderboard opens over GameOver showing the run's 25.
        screen = Run("click GameOverCtrl.OnX2Diamond", "click GameOverCtrl.OnClickLeaderBoard", "screen");
        Assert.Equal(4, Player.diamond);
        Assert.Contains("diamondTMP: 4", screen);
        Assert.Contains("scoreTxt: 25", screen);
        Assert.Equal("GameOver, LeaderBoard", Open);

        Run("click GameOverCtrl.OnHome", "wait 1.1");
        Assert.Equal("PlayScene", Scene);
        // The result handed back to the menu keeps the undoubled 2 diamonds.
        Assert.Equal((25, 2), (MainGameManager.Instance.resultGamePlayData.score, MainGameManager.Instance.resultGamePlayData.diamond));
    }

    [Fact]
    public void PauseWaitsForTheMusicAndHoldsTheRunUntilDismissed()
    {
        Player.gameData.totalGamePlay = 1;
        // A pause half a second in, before the music starts, only shows CannotPause. After 3
        // seconds the pause layer opens.
        Run("load Gameplay", "wait 0.5", "click GameView.OnTouchPauseButton");
        Assert.Equal("CannotPause", Open);

        Run("wait 3", "click GameView.OnTouchPauseButton");
        Assert.Equal("PauseLayer", Open);
        var controller = Find<CurvyController>();
        var at = controller.AbsolutePosition;
        Run("wait 2");
        // While paused the controller does not move and the song is stopped.
        Assert.Equal(at, controller.AbsolutePosition);
        Assert.False(MusicPlays);

        Run("click PauseLayerCtrl.OnResume", "wait 1");
        // One second after resuming the ball has moved more than 10 units, and sending the app to
        // the background pauses again.
        Assert.True(controller.AbsolutePosition > at + 10);
        Assert.True(MusicPlays);
        Run("background");
        Assert.Equal("PauseLayer", Open);
    }

    [Fact]
    public void PassingAllButTheLastTwoObstaclesStartsEndlessModeFaster()
    {
        Returning();
        Times(14, "pass");
        // Endless mode starts about five seconds after the fourteenth pass: nothing is open at
        // 4.9, and the title shows by 5.1 at a speed of 25.
        Run("wait 4.9");
        Assert.Equal("", Open);
        var screen = Run("wait 0.2", "screen");
        Assert.Contains("EndlessModeTitle: Endless Mode 1", screen);
        Assert.Equal(25f, Find<CurvyController>().Speed, 3);

        // A replay asked for while the endless reset still runs replaces it: the song plays once.
        Run("net off", "hit obstacle", "click GameOverCtrl.OnReplay", "net on", "wait 3");
        Assert.Equal(1, SongsPlaying);
    }

    [Fact]
    public void ABallModelWithoutChildrenTakesTheGlowItself()
    {
        Run("load Gameplay");
        // The private glow prefab is copied by reflection from a loaded ball model onto a bare
        // object that has no children.
        var glow = typeof(BallItem).GetField("glowEffectPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var ball = new GameObject("Bare").AddComponent<BallItem>();
        glow.SetValue(ball, glow.GetValue(Find<BallController>().ballModels[0].GetComponent<BallItem>()));
        // With no child model, CreateGlowEffect returns the ball itself, and the particle glow
        // becomes its first child.
        Assert.Same(ball, ball.CreateGlowEffect());
        Assert.NotNull(ball.transform.GetChild(0).GetComponent<ParticleSystem>());
    }

    [Fact]
    public void ANewPlayersTutorialRunRestartsOnAnEarlyCrashAndEndsInItsPopup()
    {
        Run("load Gameplay", "wait 3");
        Assert.Equal("TutorialLayer", Open);
        Run("click TutorialLayerCtrl.OnClick");
        Assert.True(MusicPlays);
        // During the tutorial run, going to the background only shows CannotPause.
        Run("background");
        Assert.Equal("CannotPause", Open);

        // A crash after a single pass restarts the tutorial within 4 seconds and resets the passed
        // count to 1.
        Run("pass", "hit obstacle", "wait 4");
        Assert.Equal("TutorialLayer", Open);
        Assert.Equal(1, BallLastScan.Instance.ObstaclePassed);

        // After four more passes a crash ends the tutorial in its popup. The run is counted once
        // by then, and continuing to the menu does not count it again.
        Run("click TutorialLayerCtrl.OnClick", "pass", "pass", "pass", "pass", "hit obstacle");
        Assert.Equal("PopupTutorial", Open);
        Assert.Equal(1, Player.gameData.totalGamePlay);
        Run("click PopupTutorial.OnClickContinue", "wait 0.1");
        Assert.Equal("PlayScene", Scene);
        Assert.Equal(1, Player.gameData.totalGamePlay);
    }

    [Fact]
    public void TheTutorialSongsEndLoadsTheFirstSongWhereACrashGoesBackToTheMenu()
    {
        PlayerDataService.Instance.SetSong(2);
        Run("load Gameplay", "wait 3", "click TutorialLayerCtrl.OnClick");
        var track = Find<InfiniteTrack>();
        // Here the end of the tutorial song, about 6.6 seconds after the fourteenth pass, leaves
        // the scene, switches the song from 2 to the first and keeps IsShowTutorial set.
        Times(14, "pass");
        Run("wait 6.6");
        // The comparison uses == rather than Assert.Null so that Unity's equality, which treats a
        // destroyed object as null, applies.
        Assert.True(track == null);
        Assert.Equal(1, Player.settingPlayerData.song);
        Assert.True(MainGameManager.Instance.IsShowTutorial);

        Run("wait 3");
        Assert.Equal("", Open);
        Run("hit diamond", "pass", "hit obstacle", "wait 0.1");
        // In this run a crash returns to the menu within 0.1 seconds, with no revive or GameOver
        // layer.
        Assert.Equal("PlayScene", Scene);

        // The run is counted once, so the next start is a returning player's.
        Host.Start(dataDir);
        // The best score is the diamond's 10 plus the pass's 5, less the crash's 10, which gives
        // 5.
        Assert.Equal((1, 5), (Player.gameData.totalGamePlay, Player.gameData.bestScore));
        Run("load Gameplay", "wait 3");
        Assert.Equal("", Open);
    }

    [Fact]
    public void TheStaminaTutorialShowsOncePerAttempt()
    {
        // Two misses are not enough for the stamina tutorial, and the third opens it.
        Run("load Gameplay", "wait 3", "click TutorialLayerCtrl.OnClick", "hit miss", "hit miss");
        Assert.Equal("", Open);
        Run("hit miss");
        Assert.Equal("StaminaTutorial, BtnStaminaTutorial", Open);
        // Once hidden, it stays closed on later misses in the same attempt.
        Run("click BallController.HideStaminaTutorial", "hit miss");
        Assert.Equal("", Open);

        // Out of stamina before the required obstacles: the attempt restarts and may show it again.
        Run("hit miss", "wait 4");
        Assert.Equal("TutorialLayer", Open);
        Run("click TutorialLayerCtrl.OnClick");
        Times(3, "hit miss");
        Assert.Equal("StaminaTutorial, BtnStaminaTutorial", Open);
    }

    [Fact]
    public void OfflineTheRunEndsAtOnceAndTheVideoIsNotAvailable()
    {
        // Offline, the crash opens GameOver without a revive, and doubling fails with a message.
        // The balance stays 0 because the crash took back the only diamond.
        var screen = Returning("hit diamond", "net off", "hit obstacle", "click GameOverCtrl.OnX2Diamond", "screen");
        Assert.Equal("GameOver, MessageLayer", Open);
        Assert.Contains("messageText: Video is not available right now", screen);
        Assert.Equal(0, Player.diamond);
    }

    [Fact]
    public void ANewLevelShowsTheLevelUpLayer()
    {
        Returning();
        for (int i = 0; i < 8; i++)
        {
            Run("hit diamond", "pass");
        }
        // 8 x 15 - 10 for the crash = 110 exp, past level 2's goal of 100.
        var screen = Run("net off", "hit obstacle", "screen");
        Assert.Equal("GameOver, LevelUpLayer", Open);
        Assert.Contains("levelText: 2", screen);
    }

    [Fact]
    public void ReplayStartsAFreshRunWithItsRevive()
    {
        // With the network back, the replay starts from zero score and diamonds with
        // ObstaclePassed at 1, and the first crash offers the revive again.
        Returning("hit diamond", "net off", "hit obstacle", "click GameOverCtrl.OnReplay", "net on", "wait 3");
        Assert.Equal("", Open);
        Assert.Equal((0, 0, 1), (Data.score, Data.diamondCount, BallLastScan.Instance.ObstaclePassed));
        Assert.True(MusicPlays);
        Run("hit obstacle");
        Assert.Equal("ReviveLayer", Open);
    }
}
