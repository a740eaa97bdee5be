/*
 * Level mode is tested through the menu: a round of a chosen level is started, floors are dropped
 * at set offsets with PlaceAt, and then the score, star bars, settlement panel and saved records
 * are checked. Stars are reached at point thresholds, and a perfect floor scores 100, so star
 * counts and bar fills can be traced from the floor count. Further checks cover how many stars
 * open the next level and the narrower perfect window from level 16.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Needs a loaded scene showing the main menu; leaves a round of the given level running.
    /// </summary>
    private static void StartLevel(int level)
    {
        Run("click LevelModelBtn", "wait 0.5", "click Level " + level, "wait 0.5", "click GameBeginBtn", "wait 0.6");
    }

    /// <summary>
    /// The bar's fill, from 0 when empty to 1 when full, as set by the star's Image.
    /// </summary>
    private static float Fill(int star)
    {
        return Scene.Find("Star" + star).GetComponent<Image>().fillAmount;
    }

    [Fact]
    public void ALevelWonIsRecordedAndOpensTheNext()
    {
        Scene.Load();
        Run("click LevelModelBtn", "wait 0.5");
        // Thirty level buttons are listed even when there are no records.
        Assert.Equal(30, Scene.Find("tileview").transform.childCount);
        // With no records, level 2 is locked, so clicking it opens no play panel.
        Run("click Level 2");
        Assert.False(Shown("GamePlayPanel"));

        Run("click Level 1", "wait 0.5", "click GameBeginBtn", "wait 0.6");
        Assert.Equal("剩余5", Text("RemainingTowerNum"));
        // Six perfect floors at 100 points each make the 600 shown and pass all three thresholds.
        for (int i = 0; i < 6; i++)
        {
            PlaceAt(0);
        }

        Assert.True(Shown("GameSettlementPanel"));
        Assert.Equal("600", Text("LevelScore"));
        Assert.True(new[] { "Star0", "Star1", "Star2" }.All(Shown));
        Assert.Equal("第1关", Text("AchieveName"));
        Assert.True(Shown("NextLevelBtn"));
        // Exactly one record, for level 1, is written when the level is won.
        PlayerLevelRecord saved = Assert.Single(PlayerDataOperator.GetInstance().LoadPlayerData().list_levelScore);
        Assert.Equal(3, saved.starCount);

        // Back on the level list, level 1 shows its 3 stars and level 2 can now be chosen.
        Run("click SelectLevelBtn", "wait 0.6");
        Assert.Equal("3", Text("Level 1"));
        Run("click Level 2");
        Assert.Equal(2, GameData.NowSelectLevel);
        // On the main menu the star total is 3 of 90, three stars for each of 30 levels, and the
        // best score stays 0 because level points do not change it.
        Run("click CancelBtn", "click CancelBtn", "wait 0.6");
        Assert.Equal("3/90", Text("StarNumText"));
        Assert.Equal("0", Text("scoreText"));
    }

    [Fact]
    public void StarsFillTowardEachThresholdAndTheMissingPointsShow()
    {
        // Level 1: stars at 300, 420 and 540 points, a perfect floor scores 100
        Scene.Load();
        StartLevel(1);
        PlaceAt(0);
        // One perfect floor gives 100 of the first star's 300 points, so its bar is one third
        // full.
        Assert.Equal(1 / 3f, Fill(0), 3);
        PlaceAt(0);
        PlaceAt(0);
        Assert.Equal(1, Fill(0), 3);
        PlaceAt(0);
        // Four floors make 400 points, which is 100 of the 120 between 300 and 420.
        Assert.Equal(100 / 120f, Fill(1), 3);
        PlaceAt(0);
        Assert.Equal(1, Fill(1), 3);
        // Five floors make 500 points, which passes 420 and covers 80 of the 120 up to 540.
        Assert.Equal(80 / 120f, Fill(2), 3);
        Assert.Equal(2, GameData.NowLevelStarNum);

        // A 3.5 offset is wider than the 3-unit block, so the floor misses; declining the revive
        // shows the failure panel with the 40 points still missing (540 − 500).
        PlaceAt(3.5f);
        Run("click GameRevivePanel/CancelBtn");
        Assert.True(Shown("NoAchieve"));
        Assert.Equal("40", Text("NoAchieveScore"));
        Assert.True(Shown("Star1"));
        Assert.False(Shown("Star2"));
    }

    [Fact]
    public void TheLastFloorCountsTowardTheSecondStar()
    {
        // Level 1: five floors leave about 410 points, under the second star's 420; the last one passes it
        Scene.Load();
        StartLevel(1);
        for (int i = 0; i < 4; i++)
        {
            PlaceAt(0);
        }
        PlaceAt(2.7f);
        Assert.Equal(1, GameData.NowLevelStarNum);
        // The sixth, perfect floor lifts the total past 420, and two stars are enough below level
        // 15 to open the next level.
        PlaceAt(0);

        Assert.True(Shown("NextLevelBtn"));
        Assert.Equal(2, Assert.Single(PlayerDataOperator.GetInstance().LoadPlayerData().list_levelScore).starCount);

        // The round after a win places one floor a press
        Run("click RestartBtn", "wait 1", "click GameBeginBtn", "wait 0.6");
        PlaceAt(0);
        Assert.False(Shown("GameRevivePanel"));
    }

    [Fact]
    public void NextLevelNeedsTwoStarsBelowLevel15AndThreeFrom15()
    {
        Scene.Load();
        GameData.IsLevelMode = true;
        // Each tuple gives the level, the stars earned and whether NextLevelBtn must appear.
        foreach (var (level, stars, opens) in new[] { (14, 2, true), (14, 1, false), (15, 2, false), (15, 3, true) })
        {
            GameData.NowSelectLevel = level;
            GameData.NowLevelStarNum = stars;
            UIManager.Instance.ShowPanel("GameSettlementPanel");
            Assert.Equal(opens, Shown("NextLevelBtn"));
            UIManager.Instance.ShowPanel("GameMainPanel");
        }
    }

    [Fact]
    public void FromLevel16ThePerfectWindowIsThreePercent()
    {
        // Fifteen three-star records unlock level 16.
        SaveRecords(Enumerable.Repeat(3, 15).ToArray());
        Scene.Load();
        StartLevel(16);
        PlaceAt(0.1f);
        // A 0.1 offset on a 3-wide block is about 3.3 %, outside a 3 % window, so the floor is cut
        // to 2.9.
        Assert.Equal(2.9f, Block(0).localScale.z, 3);
    }
}
