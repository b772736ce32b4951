/*
 * Checks the game through GameScene, mostly by reading the status text Run returns and sometimes
 * by calling the managers directly. xUnit makes a new instance per test, so the field initializer
 * rebuilds the scene, and the scene load inside it clears whatever the previous test left in the
 * engine. Times become frames at 0.02 s, so "d 2" is 100 frames and ". 3" is 150.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// エンジンは一つなので、テストは一つのクラスで順に走る
public class GameTests
{
    private GameScene scene = new GameScene();

    /// <summary>
    /// Only enabled signs are listed, so the first check's lone "0" means just one sign shows at
    /// the start.
    /// </summary>
    private string Signs => string.Join(" ", scene.signRenderers.Where(r => r.enabled).Select(r => r.sprite.name));

    /// <summary>
    /// Bumps the count directly, with no walking or frames.
    /// </summary>
    private void Count(int times)
    {
        for (int i = 0; i < times; i++)
        {
            scene.signUIManager.IncrementSign();
        }
    }

    [Fact]
    public void WalkingMovesFacesAndMakesFootsteps()
    {
        Assert.Matches("^x 4.90 right walking .* footsteps 3$", scene.Run("d 1"));
        Assert.StartsWith("x 2.60 left walking", scene.Run("a 0.5"));
        Assert.Matches("^x 2.50 left standing .* footsteps 0$", scene.Run(". 0.5"));
    }

    [Fact]
    public void ControlOffStopsThePlayerUntilItIsOnAgain()
    {
        scene.player.GetComponent<TokoMove>().SetCanMove(false);
        Assert.StartsWith("x 0.00 right standing", scene.Run("d 1"));
        scene.player.GetComponent<TokoMove>().SetCanMove(true);
        Assert.StartsWith("x 4.90 right walking", scene.Run("d 1"));
    }

    [Fact]
    public void CameraFollowsThePlayerButNotBelowZero()
    {
        scene.player.transform.position = new Vector3(3, 2, 0);
        Assert.Contains("camera (3.00, 2.00, -10.00)", scene.Run(". 0.1"));
        scene.player.transform.position = new Vector3(3, -4, 0);
        Assert.Contains("camera (3.00, 0.00, -10.00)", scene.Run(". 0.1"));
    }

    [Fact]
    public void MapsShowNormalFirstThenAnomalyByProbability()
    {
        Assert.Equal(new[] { true, false, false }, scene.maps.Select(m => m.activeSelf));
        scene.mapManager.anomalyProbability = 1;
        Assert.False(scene.mapManager.SwitchMap());
        Assert.Single(scene.maps.Skip(1).Where(m => m.activeSelf));
        Assert.False(scene.maps[0].activeSelf || scene.mapManager.IsCurrentMapNormal());
        scene.mapManager.anomalyProbability = 0;
        scene.mapManager.SwitchMap();
        Assert.Equal(new[] { true, false, false }, scene.maps.Select(m => m.activeSelf));
        Assert.True(scene.mapManager.IsCurrentMapNormal());
    }

    [Fact]
    public void SignsShowTheCountOnEverySign()
    {
        Assert.Equal("0", Signs);
        Count(1);
        Assert.Equal("1 1 1", Signs);
        scene.signUIManager.ResetSign();
        Assert.Equal("0 0 0", Signs);
        Count(10);
        // Ten increments still show 8, the last of the nine sprites.
        Assert.Equal("8 8 8", Signs);
    }

    [Fact]
    public void ForwardExitCountsOnTheNormalMapAndResetsOnAnAnomaly()
    {
        // "d 2" walks into the forward exit at x 10, after which LoadingScene is listed beside
        // GameScene.
        Assert.EndsWith("| GameScene, LoadingScene | footsteps 5", scene.Run("d 2"));
        scene.mapManager.anomalyProbability = 1;
        // After the wait the player is back at x 0.00 with one count, and LoadingScene is gone.
        Assert.Matches("^x 0.00 .* AnomalyMap. \\| signs 1 \\| GameScene \\|", scene.Run(". 3"));
        Assert.Equal("1 1 1", Signs);
        scene.Run("d 2");
        Assert.Contains("signs 0", scene.Run(". 3"));
        // 待ち時間中に入り直しても判定は一回だけ
        scene.mapManager.anomalyProbability = 0;
        scene.Run("d 2");
        scene.Run("d 1");
        scene.Run("a 1");
        Assert.Contains("NormalMap | signs 0", scene.Run(". 3"));
    }

    [Fact]
    public void ForwardExitIgnoresOthersAndTheEighthCountReachesTheGoal()
    {
        // A box with a collider sitting on the forward exit must not set it off.
        GameObject box = new GameObject("Box");
        box.AddComponent<Collider2D>();
        box.transform.position = new Vector3(10, 0, 0);
        Assert.EndsWith("| GameScene | footsteps 0", scene.Run(". 1"));
        // Seven counts plus one forward pass on the normal map make eight and load GoalScene.
        Count(7);
        scene.Run("d 2");
        Assert.EndsWith("| GoalScene | footsteps 0", scene.Run(". 3"));
    }

    [Fact]
    public void BackExitCountsOnAnAnomalyAndResetsOnTheNormalMap()
    {
        Count(1);
        // "a 1.5" reaches the back exit at x -5; on the normal map that resets the count of 1 to
        // 0.
        scene.Run("a 1.5");
        Assert.Matches("^x 0.00 .* signs 0 \\| GameScene \\|", scene.Run(". 3"));
        scene.mapManager.anomalyProbability = 1;
        scene.mapManager.SwitchMap();
        scene.Run("a 1.5");
        Assert.Matches("^x 0.00 .* signs 1 \\| GameScene \\|", scene.Run(". 3"));
        // Walking in, stepping out with "d 0.5" and waiting still counts once, reaching 2.
        scene.Run("a 1.5");
        scene.Run("d 0.5");
        Assert.Contains("signs 2", scene.Run(". 3"));
        Count(5);
        scene.Run("a 1.5");
        Assert.EndsWith("| GoalScene | footsteps 0", scene.Run(". 3"));
    }

    [Fact]
    public void TypedCommandsReachTheGoalAfterEightRightChoices()
    {
        scene.mapManager.anomalyProbability = 0;
        StringWriter output = new StringWriter();
        // Nine pairs of lines, but Play stops after the eighth ". 3": the pattern wants signs 7,
        // then the next "d 2" line, then a final GoalScene line.
        scene.Play(new StringReader(string.Concat(Enumerable.Repeat("d 2\n. 3\n", 9))), output);
        Assert.Matches("signs 7 .*\n.*\n.* GoalScene \\| footsteps 0\\s+$", output.ToString());
    }
}
