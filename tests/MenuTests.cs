/*
 * The main menu is tested at start-up and on its dialogs: menu texts are built from saved records
 * and preferences, Escape opens a quit dialog, one audio source plays all sounds, UIManager
 * switches panels by type or by name, and the level list is positioned. Checks read the scene's
 * objects and the captured console output, where ad, event and sound messages are written.
 */
using System.Linq;
using UIPanel;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartShowsTheMenuOverAColouredGroundAndRaisedTower()
    {
        // Records worth 3 + 2 stars and a best score of 12 are saved before the scene loads, so
        // the menu reads them at start.
        SaveRecords(3, 2);
        CommonTool.SetStringPlayerPrefs("HistoryRecord", "12");
        Scene.Load();
        Scene.Wait(0.5f);

        Assert.Equal("12", Text("scoreText"));
        Assert.Equal("5/90", Text("StarNumText"));
        Assert.Equal(30, GameData.LevelList.Count);
        Assert.Equal(3, Scene.TowerPar.position.y, 3);
        Color ground = GameObject.Find("TowerBase").GetComponent<Renderer>().material.color;
        // The ground's colour must equal the start colour of some colour-list entry, with each
        // 0–255 XML value scaled to 0–1.
        Assert.Contains(ResolveXml.ColorList, c => int.Parse(c.Attribute("StartR")) / 255f == ground.r && int.Parse(c.Attribute("StartG")) / 255f == ground.g && int.Parse(c.Attribute("StartB")) / 255f == ground.b);
        Assert.NotNull(GameObject.Find("BGMaterial").GetComponent<Renderer>().material.mainTexture);
        // Start-up logs a splash event and shows a banner ad with its event.
        Assert.Contains("event: splash", Output);
        Assert.Contains("ad: banner", Output);
        Assert.Contains("event: banner", Output);
    }

    [Fact]
    public void EscapeAsksToQuitAndSureQuits()
    {
        Scene.Load();
        Run("key Escape");
        Assert.True(Shown("GameQuitPanel"));
        Assert.Contains("ad: exit_game", Output);

        // CloseBtn and the dialog's CancelBtn each dismiss it without quitting.
        Run("click CloseBtn");
        Assert.False(Shown("GameQuitPanel"));
        Run("key Escape", "click GameQuitPanel/CancelBtn");
        Assert.False(Shown("GameQuitPanel"));

        // Only SureBtn logs the exit event and sets Engine.Quitting, the flag that the stubbed
        // Application.Quit raises.
        Run("key Escape", "click SureBtn");
        Assert.Contains("event: exit_game", Output);
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void SoundsPlayThroughTheOneSourceAndUnknownClipsAreReported()
    {
        // Read before the scene has one, Instance is an AudioManager with no clips; the scene's takes over
        AudioManager.Instance.OncePlay("click");
        Assert.Contains("当前播放列表中不存在要播放的音频文件", Output);

        Scene.Load();
        // Output written before this point is skipped, so the last check sees only messages from
        // the scene's AudioManager.
        int start = Output.Length;
        Run("click EndLessModelBtn");
        Assert.Contains("sound: click", Output);

        AudioManager.Instance.OncePlay("7");
        AudioManager.Instance.OncePlay("missing");

        // A known name becomes the source's clip; the unknown name leaves the clip as it was and
        // plays nothing.
        Assert.Equal("7", AudioManager.Instance.m_audioSource.clip.name);
        Assert.DoesNotContain("sound: missing", Output);
        Assert.Contains("当前播放列表中不存在要播放的音频文件", Output.Substring(start));
    }

    [Fact]
    public void PanelsByTypeOpenOneCloneUnderTheRootAndHideTheOthers()
    {
        Scene.Load();
        Transform root = UIManager.Instance.PanelRoot;

        UIManager.Instance.ShowPanel((int)Panel.GamePlayPanel);
        UIManager.Instance.ShowPanel((int)Panel.LevelSekectPanel);
        // Showing the same type a second time adds no second clone.
        UIManager.Instance.ShowPanel((int)Panel.LevelSekectPanel);

        Assert.Equal(new[] { "GamePlayPanel(Clone)", "LevelSekectPanel(Clone)" }, Enumerable.Range(0, root.childCount).Select(i => root.GetChild(i).gameObject.name));
        Assert.False(root.GetChild(0).gameObject.activeSelf);
        Assert.True(root.GetChild(1).gameObject.activeSelf);

        // A panel shown by name leaves the loaded prefabs active, so a later clone is active too
        UIManager.Instance.ShowPanel("GameMainPanel");
        UIManager.Instance.ShowPanel((int)Panel.GamePlayPanel);
        Assert.True(root.GetChild(root.childCount - 1).gameObject.activeSelf);
    }

    [Fact]
    public void LevelListIsPlacedByRecordsAndScreenHeight()
    {
        SaveRecords(3, 2, 1);
        Screen.height = 2272;
        Scene.Load();
        // A screen height of 2272 is twice the 1136 default, hence the factor 2: with 3 records,
        // 999.68 + 3 × 200 × 2 = 2199.68.
        Run("click LevelModelBtn", "wait 0.5");

        // 44 % of the screen plus one spacing (a thirtieth of the list, scaled to the screen) per record
        Assert.Equal(0.44f * 2272 + 3 * (6000 / 30f) * 2, Scene.Find("List").transform.position.y, 2);

        // A level won in the same run moves it up by one more
        Run("click Level 4", "wait 0.5", "click GameBeginBtn", "wait 0.6");
        // Nine perfect floors win level 4, making a fourth record, so the list moves to 999.68 + 4
        // × 400 = 2599.68.
        for (int i = 0; i < 9; i++)
        {
            PlaceAt(0);
        }
        Run("click SelectLevelBtn", "wait 0.6");
        Assert.Equal(0.44f * 2272 + 4 * (6000 / 30f) * 2, Scene.Find("List").transform.position.y, 2);
    }
}
