/*
 * The slow-down and undo power-ups are tested: ad buttons grant them before an endless round, undo
 * rewinds the last floor's score, block and count, and slow-down lowers the block speed for a
 * while. The level-mode guides are checked too; they show until paged through and stay hidden in a
 * later scene.
 */
using UnityEngine;
using Xunit;

public class PowerUpTests : GameTest
{
    // An endless round started with the undo power-up granted
    private static void StartWithUndo()
    {
        Scene.Load();
        Run("click EndLessModelBtn", "wait 1", "click GetResetBtn", "click GameBeginBtn", "wait 0.6");
    }

    [Fact]
    public void AdsGrantSlowDownAndUndo()
    {
        Scene.Load();
        // Each Get button, once clicked, is replaced by the button of the power-up it grants.
        Run("click EndLessModelBtn", "wait 1", "click GetRetardBtn", "click GetResetBtn");
        Assert.True(Shown("RetardBtn"));
        Assert.True(Shown("ResetBtn"));
        Assert.False(Shown("GetRetardBtn"));

        Run("click GameBeginBtn", "wait 0.6");
        // An off-centre floor comes first, so the next perfect floor's 100 points can be checked
        // as a difference.
        PlaceAt(0.6f);
        int points = Private<int>(Game, "NowScores");
        PlaceAt(0);
        Assert.Equal(points + 100, Private<int>(Game, "NowScores"));
        // Undo takes back the last floor: the score text, the points and block 1 go back to before
        // it, and the button is used up.
        Run("click ResetBtn");
        Assert.Equal("1", Text("score"));
        Assert.Equal(points, Private<int>(Game, "NowScores"));
        Assert.Null(Block(1));
        Assert.False(Shown("ResetBtn"));

        // Slow-down halves the speed from 5 to 2.5, and 5 is back within 15 seconds.
        Run("click RetardBtn");
        Assert.Equal(2.5f, GameData.speed);
        Scene.Wait(15);
        Assert.Equal(5f, GameData.speed);
    }

    [Fact]
    public void UndoneFloorLeavesTheCountAndTheTower()
    {
        StartWithUndo();
        PlaceAt(0);
        PlaceAt(0);
        Run("click ResetBtn");
        // After two floors and one undo, a miss ends the round with a record of 1, so the undone
        // floor is not counted.
        PlaceAt(3.5f);
        Run("click GameRevivePanel/CancelBtn");
        Assert.Equal("1", Text("NewRecordScore"));

        Engine.Unload();
        StartWithUndo();
        PlaceAt(0.6f);
        PlaceAt(0.5f);
        Run("click ResetBtn");
        PlaceAt(0);
        PlaceAt(3.5f);
        // After undoing the 0.5 floor, placing a perfect one and reviving from a miss, floor 1
        // must be full 3 × 3 size and centred on x = 0.
        Run("click ReviveBtn");
        Transform below = GameObject.Find("newtower1").transform;
        Assert.Equal(new Vector3(3, 0.5f, 3), below.localScale);
        Assert.Equal(0, below.position.x, 3);
    }

    [Fact]
    public void UndoOnFloorZeroDoesNothing()
    {
        StartWithUndo();
        // With no floor placed, undo is not used up and the floor index stays 0.
        Run("click ResetBtn");
        Assert.True(Shown("ResetBtn"));
        Assert.Equal(0, Private<int>(Game, "towerIndex"));
        PlaceAt(0);
        Assert.Equal("1", Text("score"));
    }

    [Fact]
    public void GuidesShowUntilPagedThrough()
    {
        Scene.Load();
        Run("click LevelModelBtn", "wait 0.5", "click Level 1", "wait 0.5");
        Assert.True(Shown("CommonGuide"));
        // Each guide has two pages, turned with GoOnBtn.
        Run("click GoOnBtn", "click GoOnBtn");
        Assert.True(Shown("CommonGuidePage2"));
        Run("click GoOnBtn", "click GameBeginBtn");
        Assert.False(Shown("CommonGuide"));
        Assert.True(Shown("LevelModelGuide"));
        Run("click GoOnBtn", "click GoOnBtn");
        Assert.False(Shown("LevelModelGuide"));

        // The guides paged through once stay hidden after the scene is unloaded and loaded again.
        Engine.Unload();
        Scene.Load();
        Run("click LevelModelBtn", "wait 0.5", "click Level 1", "wait 0.5", "click GameBeginBtn");
        Assert.False(Shown("CommonGuide"));
        Assert.False(Shown("LevelModelGuide"));
    }
}
