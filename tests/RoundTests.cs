/*
 * Exercises endless mode of a Unity block-stacking game through the GameTest helpers, which start
 * a round, drop a block at an offset, wait and click. The tests check cutting, scoring, perfect
 * drops, the revive offer, settlement and the stored record, what changes when no ad is ready, and
 * the colour and speed change at floor ten. Placements alternate axes: the first cuts along z and
 * the second along x.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void BlocksAreCutScoredAndMarkedPerfect()
    {
        CommonTool.SetStringPlayerPrefs("HistoryRecord", "5");
        StartEndless();
        Assert.True(GameObject.Find("HistoryRecord").activeSelf);
        Assert.Equal("5", GameObject.Find("HistoryFloorText").GetComponent<TextMesh>().text);

        PlaceAt(0.6f);
        // With a width of 3, a drop at 0.6 keeps 2.4 and drops a 0.6 offcut.
        Assert.Equal(2.4f, Block(0).localScale.z, 3);
        Assert.Equal(0.6f, Scene.TowerPar.Find("newtower0(Clone)").localScale.z, 3);
        Assert.Equal("1", Text("score"));
        Assert.False(Shown("perfectImg"));

        PlaceAt(0);
        // This x-axis drop is exact, so the full width of 3 is kept.
        Assert.Equal(3, Block(1).localScale.x, 3);
        Assert.True(Shown("perfectImg"));
        Assert.Contains("sound: 1", Output);

        // The second perfect drop in a row keeps the 2.4 z width, shows the streak image and
        // counts two perfect drops.
        PlaceAt(0);
        Assert.Equal(2.4f, Block(2).localScale.z, 3);
        Assert.True(Shown("perfectImgContinu"));
        Assert.Equal("2", Text("perfectTimes"));
        Assert.Equal("3", Text("score"));
    }

    [Fact]
    public void OverhangIsCutOnTheSideTheBlockOvershot()
    {
        StartEndless();
        PlaceAt(-0.9f);
        Transform kept = Block(0), falling = Scene.TowerPar.Find("newtower0(Clone)");
        Assert.Equal(2.1f, kept.localScale.z, 3);
        // The block spans -1.5 to 1.5 and the drop spans -2.4 to 0.6. Their overlap, -1.5 to 0.6,
        // is 2.1 wide with its centre at -0.45. The offcut, -2.4 to -1.5, is 0.9 wide with its
        // centre at -1.95.
        Assert.Equal(-0.45f, kept.position.z, 3);
        Assert.Equal(0.9f, falling.localScale.z, 3);
        Assert.Equal(-1.95f, falling.position.z, 3);

        PlaceAt(0.5f);
        kept = Block(1);
        falling = Scene.TowerPar.Find("newtower1(Clone)");
        Assert.Equal(2.5f, kept.localScale.x, 3);
        // The drop spans -1 to 2. The overlap, -1 to 1.5, is 2.5 wide with its centre at 0.25. The
        // offcut, 1.5 to 2, is 0.5 wide with its centre at 1.75.
        Assert.Equal(0.25f, kept.position.x, 3);
        Assert.Equal(0.5f, falling.localScale.x, 3);
        Assert.Equal(1.75f, falling.position.x, 3);
    }

    [Fact]
    public void PerfectWindowIsFivePercentOfTheWidth()
    {
        StartEndless();
        // On a width of 3 the perfect window is 0.15, so 0.1 snaps and 0.2 cuts the width to 2.8.
        PlaceAt(0.1f);
        Assert.Equal(3, Block(0).localScale.z, 3);
        PlaceAt(0.2f);
        Assert.Equal(2.8f, Block(1).localScale.x, 3);
    }

    [Fact]
    public void MissOffersAReviveThenSettlesWithANewRecord()
    {
        StartEndless();
        PlaceAt(0);
        PlaceAt(0);
        // An offset of 3.5 is more than the width of 3, so nothing overlaps and the drop is a
        // miss.
        PlaceAt(3.5f);
        Assert.True(Shown("GameRevivePanel"));
        Assert.True(Shown("GamePlayPanel"));

        Scene.Wait(5);
        Assert.Equal("5", Text("timeText"));
        // A total of 10.1 seconds runs out the countdown, so the round settles and a score of 2
        // becomes the stored record.
        Scene.Wait(5.1f);

        Assert.False(Shown("GameRevivePanel"));
        Assert.True(Shown("NewRecord"));
        Assert.Equal("2", Text("NewRecordScore"));
        Assert.Equal("2", CommonTool.GetStringPlayerPrefs("HistoryRecord", ""));
    }

    [Fact]
    public void CancelledReviveSettlesAgainstTheBest()
    {
        CommonTool.SetStringPlayerPrefs("HistoryRecord", "5");
        StartEndless();
        PlaceAt(0);
        // After one drop the score is 1, which is below the stored best of 5.
        PlaceAt(3.5f);
        Run("click GameRevivePanel/CancelBtn");

        Assert.True(Shown("NoNewRecord"));
        Assert.Equal("1", Text("NowScore"));
        Assert.Equal("5", Text("MaxScore"));
        Assert.Equal("5", CommonTool.GetStringPlayerPrefs("HistoryRecord", ""));
        Assert.Contains("ad: level_fail\n", Output);
    }

    [Fact]
    public void ReviveRestoresFullWidthAndIsOfferedOnce()
    {
        StartEndless();
        PlaceAt(0.6f);
        PlaceAt(3.5f);
        Run("click ReviveBtn");

        Assert.False(Shown("GameRevivePanel"));
        Assert.Equal(1, GameData.ReviveTimes);
        Assert.Equal(new Vector3(3, 0.5f, 3), Block(0).localScale);
        Assert.Equal(0, Block(0).position.z, 3);
        Assert.Equal(new Vector3(3, 0.5f, 3), Private<GameObject>(Game, "tower").transform.localScale);

        PlaceAt(0);
        Assert.Equal("2", Text("score"));
        // After a revive has been used, a second miss goes straight to settlement.
        PlaceAt(3.5f);
        Assert.False(Shown("GameRevivePanel"));
        Assert.True(Shown("GameSettlementPanel"));
    }

    [Fact]
    public void WithNoAdReadyTipsShowAndAMissSettlesAtOnce()
    {
        // The variable is set before Scene.Load so that the loaded scene sees it.
        Environment.SetEnvironmentVariable("NO_AD_READY", "1");
        Scene.Load();
        Run("click EndLessModelBtn", "wait 1", "click GetRetardBtn");
        Assert.True(Shown("Adtips"));
        Assert.False(Shown("RetardBtn"));
        Scene.Wait(2);
        Assert.False(Shown("Adtips"));

        Run("click GameBeginBtn", "wait 0.6");
        PlaceAt(3.5f);
        Assert.True(Shown("GameSettlementPanel"));
        Assert.False(Shown("GameRevivePanel"));
    }

    // Step 1 to 10 of a colour set's gradient, in the game's integer steps
    private static Color Step(int set, int step)
    {
        int[] c = new[] { "StartR", "StartG", "StartB", "EndR", "EndG", "EndB" }.Select(a => int.Parse(ResolveXml.ColorList[set].Attribute(a))).ToArray();
        // The difference is divided by 10 in integer arithmetic before the multiply. From 0 to
        // 255, each step adds 25, so step 10 gives 250 and not 255.
        return new Color((c[0] + (c[3] - c[0]) / 10 * step) / 255f, (c[1] + (c[4] - c[1]) / 10 * step) / 255f, (c[2] + (c[5] - c[2]) / 10 * step) / 255f, 1);
    }

    private static Color ColourOf(Transform block)
    {
        return block.Find("toweritem").GetComponent<Renderer>().material.color;
    }

    [Fact]
    public void FloorTenWrapsFromTheLastColourSetToTheFirstAndSpeedsUp()
    {
        Scene.Load();
        // Reflection sets the private ColorIndex to set 11 before the round starts.
        typeof(GameManage).GetField("ColorIndex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game, 11);
        Run("click EndLessModelBtn", "wait 1", "click GameBeginBtn", "wait 0.6");
        for (int floor = 0; floor < 10; floor++)
        {
            Assert.Equal(5f, GameData.speed);
            PlaceAt(0);
        }

        Assert.Equal(Step(11, 1), ColourOf(Block(0)));
        Assert.Equal(Step(11, 10), ColourOf(Block(9)));
        // The next moving block starts set 0 at step 1.
        Assert.Equal(Step(0, 1), ColourOf(Private<GameObject>(Game, "tower").transform));
        // The speed stays at 5 for the first ten drops and only then rises.
        Assert.Equal(5.04f, GameData.speed, 4);
    }
}
