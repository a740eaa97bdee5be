// The game's one scene, built in code as Unity's scene loading would (../shared/scene.md),
// and the commands that drive it. The tests build and drive it through the same code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Load builds every object while the engine holds back Awake and OnEnable, then wakes the active
/// behaviours and runs one frame, so Start has run on the active scripts before the first command.
/// Build makes objects with Obj and Many, writes the scripts' fields by reflection with Set, gives
/// each serialized field that is still null a child through Fill, and then regroups those children
/// with Nest, in that order. Build also sets Panels and TowerPar, which Find and Show read, so Load
/// must run before Run. Run parses one command, acts through Click, Down, Wait or Show, and then
/// advances one frame.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Wait divides by this length, so "wait 1" runs 50 frames and "wait 0.5" runs 25.
    /// </summary>
    public const float FrameLength = 0.02f;
    public static GameObject[] Panels;
    public static Transform TowerPar;

    public static void Load()
    {
        Engine.Load(Build);
        Engine.Frame(FrameLength);
    }

    private static void Build()
    {
        Obj("ResolveXml").AddComponent<ResolveXml>();

        AudioManager audio = Obj("AudioManager").AddComponent<AudioManager>();
        audio.m_audioSource = audio.gameObject.AddComponent<AudioSource>();
        Set(audio, "m_audioClips", new[] { "click", "normal", "0", "1", "2", "3", "4", "5", "6", "7" }.Select(n => new AudioClip { name = n }).ToArray());

        string[] panelNames = { "GameMainPanel", "GamePlayPanel", "GameSelectLevelPanel", "GameSettlementPanel", "GameRevivePanel", "GameQuitPanel" };
        // Of the six panels only GameMainPanel starts active, so the other panels' scripts do not
        // wake at load; Panels[0] to Panels[5] below depend on this order.
        Panels = panelNames.Select(n => Obj(n, null, n == "GameMainPanel")).ToArray();
        UIManager ui = Obj("UIManager").AddComponent<UIManager>();
        ui.PanelRoot = Obj("PanelRoot").transform;
        Set(ui, "PanelArray", Panels);

        BuildTower(Obj("GameManage").AddComponent<GameManage>());

        Fill(Panels[0].AddComponent<GameMainPanel>());

        GamePlayPanel play = Panels[1].AddComponent<GamePlayPanel>();
        Set(play, "StarImgArray", Many("Star", 3, Panels[1].transform, true, typeof(Image)));
        Guide(play, "CommonGuide", 3);
        Guide(play, "LevelModelGuide", 2);
        // Fill comes after every Set on this panel because it skips fields already set, and before
        // Nest, which moves the children Fill creates.
        Fill(play);
        // The perfectTimes objects go under perfectImgContinu, so showing or hiding that object
        // shows or hides them too; SetParent keeps world positions, so nothing moves.
        Nest(play, "perfectImgContinu", "perfectTimes");
        Nest(play, "RemainingTower", "RemainingTowerNum");
        Nest(play, "StarImgs", "StarImgArray");

        GameSelectLevelPanel select = Panels[2].AddComponent<GameSelectLevelPanel>();
        RectTransform list = Obj("List").AddComponent<RectTransform>();
        list.SetParent(Panels[2].transform);
        list.rect = new Rect(0, 0, 600, 30 * 200);
        list.gameObject.AddComponent<LevelListPosControll>();
        Set(select, "List", list);
        select.tileview = Obj("tileview", list).AddComponent<TileViewSample>();
        Fill(select);

        GameSettlementPanel settlement = Panels[3].AddComponent<GameSettlementPanel>();
        Set(settlement, "StarImgArray", Many("Star", 3, Panels[3].transform, false));
        Fill(settlement);
        // EndlessMode takes NoNewRecord and NewRecord, which then take their own score texts, so
        // hiding EndlessMode hides the whole group; an array field such as StarImgArray moves each
        // of its elements.
        Nest(settlement, "EndlessMode", "NoNewRecord", "NewRecord");
        Nest(settlement, "NoNewRecord", "NowScore", "MaxScore");
        Nest(settlement, "NewRecord", "NewRecordScore");
        Nest(settlement, "LevelMode", "LevelScore", "StarImgArray", "NoAchieve", "Achieve");
        Nest(settlement, "NoAchieve", "NoAchieveImg", "NoAchieveName", "NoAchieveScore");
        Nest(settlement, "Achieve", "AchieveImg", "AchieveName");

        GameRevivePanel revive = Panels[4].AddComponent<GameRevivePanel>();
        GameObject mask = Obj("TimingMask", Panels[4].transform);
        mask.AddComponent<Image>().fillAmount = 1;
        Set(revive, "TimingMask", mask);
        Fill(revive);

        Fill(Panels[5].AddComponent<GameQuitPanel>());
    }

    private static void BuildTower(GameManage game)
    {
        TowerPar = Obj("TowerPar").transform;
        TowerPar.localPosition = new Vector3(0, -4, 0);
        GameObject ground = Obj("TowerBase", TowerPar);
        ground.AddComponent<MeshRenderer>();
        GameObject block = Obj("towerClone", TowerPar);
        block.transform.localPosition = new Vector3(0, 1.25f, 0);
        block.transform.localScale = new Vector3(3, 0.5f, 3);
        block.AddComponent<TowerControll>();
        GameObject item = Obj("toweritem", block.transform);
        item.AddComponent<MeshRenderer>();
        item.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) };

        GameObject record = Obj("HistoryRecord", null, false);
        Transform effect = Obj("Effect").transform;
        GameObject effect1 = Obj("effect1", effect, false);
        GameObject effect2 = Obj("effect2", effect, false);
        GameObject effect3 = Obj("effect3", effect, false);
        GameObject kuoSan = Obj("KuoSanPar", effect, false);
        Obj("kuang", effect1.transform);
        Obj("kuang0", effect2.transform);
        Obj("kuang1", effect2.transform);
        Obj("kuang0", effect3.transform);
        GameObject background = Obj("BGMaterial");
        background.AddComponent<MeshRenderer>();

        Set(game, "towerClone", block);
        Set(game, "TowerBase", ground);
        Set(game, "TowerPar", TowerPar);
        Set(game, "HistoryRecord", record.transform);
        Set(game, "HistoryFloorText", Obj("HistoryFloorText", record.transform).AddComponent<TextMesh>());
        Set(game, "Effect", effect);
        Set(game, "effect1", effect1);
        Set(game, "effect2", effect2);
        Set(game, "effect3", effect3);
        Set(game, "KuoSanPar", kuoSan);
        Set(game, "KuoSanArray", Many("KuoSan", 4, kuoSan.transform, false));
        Set(game, "BgTextureArray", new[] { new Texture(), new Texture(), new Texture() });
        Set(game, "BGMaterial", background);
    }

    // A guide object, inactive, with its pages: the first active and the rest inactive
    private static void Guide(GamePlayPanel play, string name, int pages)
    {
        // With "CommonGuide" and 3 pages this sets CommonGuide and CommonGuideArray, and the pages
        // are CommonGuidePage0 to CommonGuidePage2.
        GameObject guide = Obj(name, play.transform, false);
        Set(play, name, guide);
        GameObject[] array = Many(name + "Page", pages, guide.transform, false);
        array[0].SetActive(true);
        Set(play, name + "Array", array);
    }

    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        // SetParent keeps the world position, so each new object stays at the world origin:
        // TowerBase, made under TowerPar at y -4, gets local y 4.
        go.transform.SetParent(parent);
        return go;
    }

    private static GameObject[] Many(string name, int count, Transform parent, bool active, Type component = null)
    {
        GameObject[] array = Enumerable.Range(0, count).Select(i => Obj(name + i, parent, active)).ToArray();
        if (component != null)
        {
            Array.ForEach(array, go => go.AddComponent(component));
        }
        return array;
    }

    private static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    private static FieldInfo Field(object target, string name)
    {
        // Private fields of base classes are not found; with no match GetField returns null and
        // Set throws a NullReferenceException.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    // Fills each serialized field not set yet with a child of the script's object named after the field
    private static void Fill(MonoBehaviour script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // A value-type field boxes to a non-null value, so it is always skipped.
            if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(script) != null)
            {
                continue;
            }
            GameObject child = Obj(f.Name, script.transform);
            if (f.FieldType == typeof(GameObject))
            {
                f.SetValue(script, child);
            }
            else if (f.FieldType == typeof(Transform))
            {
                f.SetValue(script, child.transform);
            }
            else
            {
                // Any other type is taken as a component: a Text field, for example, gets a child
                // named after the field with a Text added.
                f.SetValue(script, child.AddComponent(f.FieldType));
            }
        }
    }

    // Moves the objects of the child fields under the parent field's object
    private static void Nest(MonoBehaviour script, string parent, params string[] children)
    {
        // When the parent field holds an array, its first element becomes the parent.
        Transform under = Transforms(script, parent)[0];
        foreach (Transform t in children.SelectMany(c => Transforms(script, c)))
        {
            t.SetParent(under);
        }
    }

    private static Transform[] Transforms(MonoBehaviour script, string field)
    {
        object value = Field(script, field).GetValue(script);
        // An array yields each element's transform and a GameObject its own; any other value, such
        // as a Text, is cast to Component and yields its object's transform.
        GameObject[] array = value as GameObject[] ?? new[] { value as GameObject };
        return array.Select(g => g != null ? g.transform : ((Component)value).transform).ToArray();
    }

    // Runs one command, then one frame
    public static void Run(string command)
    {
        // The first word is the command and the rest, spaces included, is its argument; an empty
        // line gives an empty first word and falls to the unknown branch.
        string[] words = command.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "click":
                Click(arg);
                break;
            case "down":
                Down(arg);
                break;
            case "key":
                // An unknown key name makes Enum.Parse throw, so the line ends without its frame.
                Engine.Press(Enum.Parse<KeyCode>(arg));
                break;
            case "wait":
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
        // Each command that does not throw, unknown ones included, ends with this frame, so "wait
        // 1" advances 51 frames in all.
        Engine.Frame(FrameLength);
    }

    public static void Wait(float seconds)
    {
        // The count rounds to the nearest whole number, with ties going to even: 0.01 s gives 0.5
        // and so no frame, and any negative time also gives none.
        for (int i = (int)Math.Round(seconds / FrameLength); i > 0; i--)
        {
            Engine.Frame(FrameLength);
        }
    }

    // "NAME" or "PANEL/NAME": the first active object of that name in the panels
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/', 2);
        string name = parts[parts.Length - 1];
        // Objects outside the panels, such as the tower, are never found, and nothing under an
        // inactive panel matches.
        return Panels.Where(p => parts.Length == 1 || p.name == parts[0])
            .SelectMany(p => Tree(p.transform))
            .FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    private static IEnumerable<GameObject> Tree(Transform t)
    {
        // The walk is depth-first, with each parent before its children in index order, so Find
        // returns the earliest match in that order.
        yield return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            foreach (GameObject g in Tree(t.GetChild(i)))
            {
                yield return g;
            }
        }
    }

    public static void Click(string path)
    {
        Button button = Find(path)?.GetComponent<Button>();
        if (button == null)
        {
            Console.WriteLine("no active button " + path);
            return;
        }
        button.onClick.Invoke();
    }

    public static void Down(string path)
    {
        // The first component that implements IPointerDownHandler, such as an
        // EventTriggerListener, gets a new, empty PointerEventData.
        IPointerDownHandler handler = Find(path)?.GetComponent<IPointerDownHandler>();
        if (handler == null)
        {
            Console.WriteLine("nothing to press at " + path);
            return;
        }
        handler.OnPointerDown(new PointerEventData());
    }

    // The active panels with their active texts, then the blocks under TowerPar
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject panel in Panels.Where(p => p.activeInHierarchy))
        {
            text.AppendLine(panel.name);
            foreach (GameObject g in Tree(panel.transform).Where(g => g.activeInHierarchy && g.GetComponent<Text>() != null))
            {
                text.AppendLine("  " + g.name + ": " + g.GetComponent<Text>().text);
            }
        }
        text.AppendLine("TowerPar " + TowerPar.position);
        // Child 0 is TowerBase and child 1 is towerClone, so only children added later are listed,
        // each checked by its own active flag.
        for (int i = 2; i < TowerPar.childCount; i++)
        {
            Transform block = TowerPar.GetChild(i);
            if (block.gameObject.activeSelf)
            {
                text.AppendLine("  " + block.gameObject.name + " at " + block.position + " scale " + block.localScale);
            }
        }
        return text.ToString();
    }
}
