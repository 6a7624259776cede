/*
 * Loads the Gameplay scene and checks the track is initialised with over twenty control points and
 * its obstacle layout, then taps the tutorial and checks music and movement.
 */
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameplayStartsARunOnABuiltTrack()
    {
        Run("load Gameplay", "wait 3");
        var track = Find<InfiniteTrack>();
        Assert.True(track.GetmInitState());
        Assert.True(track.TrackSpline.ControlPointCount > 20);
        // Only colliders whose parent is the holder itself count, so deeper-nested colliders are
        // left out of both totals.
        var active = track.obstaclesHolder.GetComponentsInChildren<Collider>().Where(c => c.transform.parent == track.obstaclesHolder).ToList();
        Assert.Equal(10, active.Count(c => c is SphereCollider));
        Assert.Equal(10, active.Count(c => c is BoxCollider && c.CompareTag("Obstacles")));

        // A new player's run waits on the tutorial's tap; then the music plays and the ball moves on.
        var controller = Find<CurvyController>();
        var before = controller.AbsolutePosition;
        Run("click TutorialLayerCtrl.OnClick", "wait 1");
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(true), s => s.isPlaying && s.clip == track._currentSong);
        // The ball must have moved more than ten units along the spline within the one second
        // waited.
        Assert.True(controller.AbsolutePosition > before + 10);
    }
}
