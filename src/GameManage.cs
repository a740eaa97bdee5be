/*
 * Drives a block-stacking game: each time a drop event arrives, the moving block is compared with
 * the block under it, trimmed to the overlap or snapped into place on a near-perfect drop, scored,
 * and followed by a fresh copy that moves along the other axis. Start turns parsed XML attributes
 * into colour, zoom-scale and level-threshold tables that later steps index. The shared counters
 * towerIndex, NowScores, PreScore and ContinuPerfectTimes tie the drop, undo, revive and restart
 * handlers together, and those handlers arrive as EventData events subscribed only while the
 * component is enabled. GameBegin must run before the first drop, since it spawns the first moving
 * block and reads the record floor. Placed blocks are found again by their "newtower" + index
 * names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class GameManage : MonoBehaviour
{
    [SerializeField]
    private GameObject towerClone;//临时变量用于初始化复制搭塔物体
    [SerializeField]
    private GameObject TowerBase;//搭塔物体
    /// <summary>
    /// The block currently moving; SetTowerSP measures and replaces it, and after a failed drop it
    /// stays inactive so Revive can show it again.
    /// </summary>
    private GameObject tower = null;//搭塔物体
    [SerializeField]
    private Transform TowerPar;//存放搭塔物体的父物体
    [SerializeField]
    private Transform HistoryRecord;//历史红线
    [SerializeField]
    private TextMesh HistoryFloorText;//历史红线层数

    [SerializeField]
    private Transform Effect;//Perfect 特效

    // 放置特效物体
    [SerializeField]
    private GameObject effect1;
    [SerializeField]
    private GameObject effect2;
    [SerializeField]
    private GameObject effect3;
    [SerializeField]
    private GameObject[] KuoSanArray;//扩散物体
    [SerializeField]
    private GameObject KuoSanPar;

    [SerializeField]
    private Texture[] BgTextureArray;//背景图片
    [SerializeField]
    private GameObject BGMaterial;//背景物体


    /// <summary>
    /// The block the moving one must land on: the ground from Awake, then towerClone from
    /// GameBegin, then each newly placed piece.
    /// </summary>
    private GameObject PreTowerBase;//碰撞的物体
    /// <summary>
    /// Unscaled mesh bounds of the moving block's toweritem child; SetTowerSP multiplies one axis
    /// by that child's local scale to get the length against which offsets are measured.
    /// </summary>
    private Vector3 length;//获取碰撞物体的数据

    /// <summary>
    /// Index of the moving block, equal to the number of blocks placed so far; names, heights,
    /// direction and colour are derived from it.
    /// </summary>
    private int towerIndex;//当前塔的索引
    private bool IsPerfect = false;//是否Perfect
    /// <summary>
    /// Perfect streak: raised on each perfect drop, cleared by a normal one, lowered by one on
    /// undo; it selects the sound and the effect tier.
    /// </summary>
    private int ContinuPerfectTimes;//连续次数
    private int HistoryFloor = 0;//历史最高层

    /// <summary>
    /// Red-line height at floor 0, before the parent is lowered; later positions subtract the same
    /// 0.5-per-floor offset from it.
    /// </summary>
    private float HistoryFloorPosY;//历史最高层的对应位置

    /// <summary>
    /// Random starting colour set; every ten floors move one set further, wrapping at 12.
    /// </summary>
    private int ColorIndex;//哪个颜色序列
    private int FloorGroup;//当前是第几层塔的集合
    private int GroupStep;//集合中的个体
    private int NowColorIndex;//当前颜色
    private int PreColorIndex;//之前颜色

    private float effectScaleX;//特效缩放倍率
    private float effectScaleY;//特效缩放倍率

    // 特效框架
    private Transform effect1kuang;
    private Transform effect2kuang0;
    private Transform effect2kuang1;
    private Transform effect3kuang;

    private int NowScores;//当前得分
    private int NowLevelFloor;//当前关卡层数
    private int StarIndex;//关卡星星索引
    private int NowLevelIndex;//当前关卡
    private float StarFillAmount;//星星覆盖率

    /// <summary>
    /// Points from the most recent placement only, which SetReset subtracts on undo.
    /// </summary>
    private int PreScore = 0;//前一次增加的积分

    /// <summary>
    /// Largest offset, as a fraction of the block width, that still counts as perfect; 0.05 means
    /// 5%.
    /// </summary>
    private double PerfectRate;//可以量化完美系数

    private int BGIndex;//背景色

    private int GuideSteps;

    //Xml解析得到的数据
    private List<List<int>> TowerColorList = new List<List<int>>();//Tower颜色集合
    private List<float> ScaleList = new List<float>();//缩放比例集合
    /// <summary>
    /// Four ints per level: Star1, Star2, Star3 then TowerFloor.
    /// </summary>
    private List<List<int>> LevelList = new List<List<int>>();//每关的得分条件集合

    private CommonTool.colorRGB RGBLerp;//RGB插值
    private CommonTool.colorRGB StartRGB;//或者初始RGB值
    private CommonTool.colorRGB EndRGB;//或者结束RGB值

    /// <summary>
    /// Holds only the most recently started delayed action; each call replaces it.
    /// </summary>
    IEnumerator currentAnimation;

    void Awake()
    {
        UnityCallJava.Instance.TJCustomEvent("splash");//游客数据
        CommonTool.GetLevelRecord();//拿到关卡数据

        PreTowerBase = TowerBase;//第一层前置塔为地面
        // Cached frame transforms that perfect drops rescale to the placed block's footprint.
        effect1kuang = effect1.transform.Find("kuang");
        effect2kuang0 = effect2.transform.Find("kuang0");
        effect2kuang1 = effect2.transform.Find("kuang1");
        effect3kuang = effect3.transform.Find("kuang0");

        // Slides the stack parent to local Y 3 over 0.5 s; ResetScenes and SetTowerParPos use the
        // same resting height.
        TowerPar.DOLocalMoveY(3, 0.5f, false);//Tower的父节点移动
    }

    void Start()
    {
        UnityCallJava.Instance.openAd("banner");
        UnityCallJava.Instance.TJCustomEvent("banner");

        //解析Xml数据
        for (int i = 0; i < ResolveXml.ColorList.Count; i++)
        {
            // Fixed order matters: GetRGBLerp and the colour formulas read positions 0–5 of this
            // list. A non-numeric attribute makes int.Parse throw and stops the rest of Start.
            List<int> colorList = new List<int>();
            colorList.Add(int.Parse(ResolveXml.ColorList[i].Attribute("StartR")));
            colorList.Add(int.Parse(ResolveXml.ColorList[i].Attribute("StartG")));
            colorList.Add(int.Parse(ResolveXml.ColorList[i].Attribute("StartB")));
            colorList.Add(int.Parse(ResolveXml.ColorList[i].Attribute("EndR")));
            colorList.Add(int.Parse(ResolveXml.ColorList[i].Attribute("EndG")));
            colorList.Add(int.Parse(ResolveXml.ColorList[i].Attribute("EndB")));
            TowerColorList.Add(colorList);
        }

        for (int i = 0; i < ResolveXml.ScaleList.Count; i++)
        {
            // ScaleList is indexed by towerIndex / 10 when a run ends, so it needs one entry per
            // ten floors reached.
            ScaleList.Add(float.Parse(ResolveXml.ScaleList[i].Attribute("Scale")));
        }

        for (int i = 0; i < ResolveXml.LevelList.Count; i++)
        {
            // Positions 0–3 are read by InitTowerChild and SetStarFillAmount in this order.
            List<int> levelList = new List<int>();
            levelList.Add(int.Parse(ResolveXml.LevelList[i].Attribute("Star1")));
            levelList.Add(int.Parse(ResolveXml.LevelList[i].Attribute("Star2")));
            levelList.Add(int.Parse(ResolveXml.LevelList[i].Attribute("Star3")));
            levelList.Add(int.Parse(ResolveXml.LevelList[i].Attribute("TowerFloor")));
            LevelList.Add(levelList);
        }
        // GameData gets the same list object, not a copy.
        GameData.LevelList = LevelList;

        // Runs after the tables are filled because it indexes TowerColorList.
        InitColor();
    }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so a disabled component gets no events
        // and re-enabling does not register them twice.
        EventData.GetInstance().StartGame += GameBegin;//开启游戏
        EventData.GetInstance().StartTower += SetTowerSP;//处理Tower的大小、出生面积
        EventData.GetInstance().StartReset += SetReset;//Reset
        EventData.GetInstance().StartRevive += Revive;//Revive
        EventData.GetInstance().StartRestart += Restart;//Restart
        EventData.GetInstance().StartSetTowerParPos += SetTowerParPos;//设置Tower的父节点位置
    }

    void OnDisable()
    {
        EventData.GetInstance().StartGame -= GameBegin;
        EventData.GetInstance().StartTower -= SetTowerSP;
        EventData.GetInstance().StartReset -= SetReset;
        EventData.GetInstance().StartRevive -= Revive;
        EventData.GetInstance().StartRestart -= Restart;
        EventData.GetInstance().StartSetTowerParPos -= SetTowerParPos;
    }

    void Update()
    {
        // On Android the system back button arrives as Escape; platforms other than the Windows
        // editor and Android ignore the key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                UIManager.Instance.ShowPanelWithOutCloseOther("GameQuitPanel");
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                // If the native side offers its own exit dialog it is used; otherwise the in-game
                // quit panel opens and an ad is requested.
                bool isSupportExit = UnityCallJava.Instance.isSupportExit();
                if (isSupportExit)
                {
                    UnityCallJava.Instance.openExitGame();
                }
                else
                {
                    UIManager.Instance.ShowPanelWithOutCloseOther("GameQuitPanel");
                    UnityCallJava.Instance.openAd("exit_game");
                }
            }
        }
    }

    private void InitColor()
    {
        // Random.Range with int arguments excludes the upper bound, so ColorIndex is 0–11 and
        // BGIndex 0–2; TowerColorList needs at least 12 entries and BgTextureArray at least 3.
        ColorIndex = UnityEngine.Random.Range(0, 12);//随机颜色
        BGIndex = UnityEngine.Random.Range(0, 3);//随机背景色
        GetRGBLerp(ColorIndex);//插值

        // The ground takes the start colour of the chosen set, the colour the first group's
        // gradient begins from.
        Color color = new Color(StartRGB.R / 255f, StartRGB.G / 255f, StartRGB.B / 255f, 1);
        TowerBase.GetComponent<Renderer>().material.color = color;
        BGMaterial.GetComponent<MeshRenderer>().material.mainTexture = BgTextureArray[BGIndex];
    }


    //拿到两个颜色RGBLerp的插值
    private void GetRGBLerp(int index)
    {
        // Overwrites the shared Start, End and Lerp values; InitTowerChild calls it only when the
        // colour set changes, so they stay valid across a group of ten floors.
        StartRGB.R = TowerColorList[index][0];
        StartRGB.G = TowerColorList[index][1];
        StartRGB.B = TowerColorList[index][2];
        EndRGB.R = TowerColorList[index][3];
        EndRGB.G = TowerColorList[index][4];
        EndRGB.B = TowerColorList[index][5];
        RGBLerp = CommonTool.GetRGBLerp(StartRGB, EndRGB);
    }

    //开始游戏
    private void GameBegin()
    {   
        // Default perfect tolerance for endless mode and for the first 15 levels.
        PerfectRate = 0.05;

        if (GameData.IsLevelMode)
        {
            // NowSelectLevel counts from 1, LevelList from 0.
            NowLevelIndex = GameData.NowSelectLevel - 1;
            NowLevelFloor = LevelList[NowLevelIndex][3];

            // Levels from the sixteenth on narrow the perfect window from 5% to 3% of the block
            // width.
            if (NowLevelIndex < 15)
            {
                PerfectRate = 0.05;
            }
            else
            {
                PerfectRate = 0.03;
            }
        }

        // Spawns the first moving block as a copy of towerClone; towerIndex is 0 at the start and
        // after ResetScenes.
        InitTowerChild(towerIndex, towerClone);

        // The record is stored as a string; an empty value means no record and becomes 0, while a
        // non-numeric one would make int.Parse throw.
        HistoryFloor = CommonTool.GetStringPlayerPrefs("HistoryRecord", string.Empty) == string.Empty ? 0 : int.Parse(CommonTool.GetStringPlayerPrefs("HistoryRecord", string.Empty));//拿到历史记录
        if (HistoryFloor > 0 && !GameData.IsLevelMode)
        {
            HistoryRecord.gameObject.SetActive(true);
            HistoryFloorText.text = HistoryFloor.ToString();
            // The line sits where floor HistoryFloor would be with the parent unlowered: 4.75 +
            // 0.5 per floor, so a record of 10 gives Y 9.75.
            HistoryRecord.position = new Vector3(0, 4.75f + 0.5f * HistoryFloor, 0.65f);//位置不变
            HistoryFloorPosY = HistoryRecord.position.y;
        }
    }

    //初始化搭塔物体
    private void InitTowerChild(int mindex, GameObject obj)
    {
        // 关卡模式下，星星颜色渐变以及后续逻辑判断
        if (GameData.IsLevelMode)
        {
            // Reaching the level's floor count ends the level. The star count follows the final
            // score by SetStarFillAmount's thresholds, with three stars from the top one on.
            if (mindex + 1 > NowLevelFloor)
            {
                GameData.NowScore = NowScores;
                // towerIndex / 10 is integer division before Ceil, so the entry is
                // floor(towerIndex / 10): 25 floors pick ScaleList[2].
                float scale = ScaleList[(int)Mathf.Ceil(towerIndex / 10)];
                TowerPar.transform.DOScale(scale, 0.5f);//父节点缩放
                // Zoom-out: scale eases to the table value while the position jumps to Y 1 at
                // once.
                TowerPar.transform.position = new Vector3(0, 1, 0);

                // Example with thresholds 500/1000/1500: a score of 1500 gives three stars, 1200
                // gives two, and 1000 gives one because two stars need strictly more than Star2.
                if (NowScores >= LevelList[NowLevelIndex][2])
                {
                    GameData.NowLevelStarNum = 3;
                }
                else if (NowScores > LevelList[NowLevelIndex][1])
                {
                    GameData.NowLevelStarNum = 2;
                }
                else if (NowScores > LevelList[NowLevelIndex][0])
                {
                    GameData.NowLevelStarNum = 1;
                }

                // Returning here spawns no new block, so the level ends with no moving block left.
                UIManager.Instance.ShowPanel("GameSettlementPanel");
                UnityCallJava.Instance.openAd("level_win");
                UnityCallJava.Instance.TJCustomEvent("level_win");
                return;
            }

            // Runs before the new block spawns, with towerIndex already pointing at it, so the
            // floors-left count excludes that block.
            SetStarFillAmount(true);
        }

        PreTowerBase = obj;//记录碰撞的物体
        // The block's colour group changes every ten floors; GroupStep is its position 1 to 10
        // within the group and sets the gradient step.
        FloorGroup = (int)Mathf.Floor(mindex / 10);
        // Example: mindex 23 gives FloorGroup 2 and GroupStep 4; mindex / 10 is already integer
        // division, so Floor changes nothing.
        GroupStep = (mindex % 10) + 1;

        //这里为了让颜色咔一声变，不要快速渐变
        PreColorIndex = NowColorIndex;
        // There are twelve colour sets. The lerp is reloaded whenever the index changes, including
        // the wrap from 11 to 0.
        NowColorIndex = (ColorIndex + FloorGroup) % 12;
        if (NowColorIndex != PreColorIndex)
        {
            GetRGBLerp(NowColorIndex);
        }

        // 二次触发逻辑速度 速度增加情况
        if (GameData.IsRetard)
        {
            // The increment is added on every spawn, so speed grows per floor: floors 0–9 add
            // nothing, and floors 10–19 add 0.04 each in normal mode, 0.4 over the group.
            GameData.speed = GameData.speed + 0.02f * FloorGroup;
        }
        else
        {
            GameData.speed = GameData.speed + 0.04f * FloorGroup;
        }

        //以下为塔的生成逻辑
        if (mindex > 2)
        {
            // Floors 0–2 rise in world space; from floor 3 the parent sinks 0.5 per floor instead,
            // so spawns stay at Y 5.75. Floor 5 puts the parent at 3 − 0.5 × 3 = 1.5.
            TowerPar.DOMoveY(3 - 0.5f * (mindex - 2), 0.2f, false);

            if (!GameData.IsLevelMode)
            {
                // The red line is positioned by hand with the same per-floor offset as the
                // parent's move.
                HistoryRecord.position = new Vector3(0, HistoryFloorPosY - 0.5f * (mindex - 2), 0.65f);
            }
        }

        // The moving block is a copy of the block below, so it inherits that block's trimmed size
        // and both have the same width when SetTowerSP measures them.
        tower = Instantiate(obj);
        // towerIndex equals mindex in each call in this class; SetReset and Revive find placed
        // blocks by this name.
        tower.name = "newtower" + towerIndex;//重新给克隆体命名
        // Each channel is start + RGBLerp / 10 × GroupStep, scaled to 0–1; at GroupStep 10 the
        // full RGBLerp amount is added.
        Color color = new Color((TowerColorList[NowColorIndex][0] + RGBLerp.R / 10 * GroupStep) / 255f,
            (TowerColorList[NowColorIndex][1] + RGBLerp.G / 10 * GroupStep) / 255f,
            (TowerColorList[NowColorIndex][2] + RGBLerp.B / 10 * GroupStep) / 255f, 1);
        tower.transform.Find("toweritem").GetComponent<Renderer>().material.color = color;

        TowerControll towerControll = tower.GetComponent<TowerControll>();

        // 设置移动方向，只有两个方向交替
        if (mindex <= 2)
        {
            if (mindex % 2 == 0)
            {
                tower.transform.position = new Vector3(obj.transform.position.x, 4.75f + mindex * 0.5f, 4);
                towerControll.SetTowerZMove();
            }
            else
            {
                tower.transform.position = new Vector3(4, 4.75f + mindex * 0.5f, obj.transform.position.z);
                towerControll.SetTowerXMove();
            }
        }
        else
        {
            // From floor 3 the spawn height is fixed at 5.75 because the parent is lowered
            // instead.
            if (mindex % 2 == 0)
            {
                tower.transform.position = new Vector3(obj.transform.position.x, 5.75f, 4);
                towerControll.SetTowerZMove();
            }
            else
            {
                tower.transform.position = new Vector3(4, 5.75f, obj.transform.position.z);
                towerControll.SetTowerXMove();
            }
        }

        // Captured in a local so the delayed action parents this block even if tower has been
        // reassigned by then.
        GameObject spawned = tower;
        // Parenting waits 0.2 s, the length of the parent's DOMoveY above, so the block is not
        // carried down by that move while it sits at spawn height.
        StartCoroutine(() =>
        {
            // A block already placed and destroyed in the meantime is left alone.
            if (spawned != null)
            {
                spawned.transform.SetParent(TowerPar);//延迟放入父节点
            }
        }, 0.2f);

     
        // sharedMesh bounds are in unscaled mesh space; SetTowerSP applies the child's local
        // scale.
        length = tower.transform.Find("toweritem").GetComponent<MeshFilter>().sharedMesh.bounds.size;
    }

    //根据Perfect修正塔物体
    private void InitTowerByPerfect(int mindex, GameObject obj)
    {
        // Shares InitTowerChild's colour and speed steps but spawns the copy directly above obj,
        // at obj's X and Z, and parents it at once with no move direction or mesh length set.
        FloorGroup = (int)Mathf.Floor(mindex / 10);
        GroupStep = (mindex % 10) + 1;

        PreColorIndex = NowColorIndex;
        NowColorIndex = (ColorIndex + FloorGroup) % 12;
        if (NowColorIndex != PreColorIndex)
        {
            GetRGBLerp(NowColorIndex);
        }

        if (GameData.IsRetard)
        {
            GameData.speed = GameData.speed + 0.02f * FloorGroup;
        }
        else
        {
            GameData.speed = GameData.speed + 0.04f * FloorGroup;
        }

        if (mindex > 2)
        {
            TowerPar.DOMoveY(3 - 0.5f * (mindex - 2), 0.3f, false);

            if (!GameData.IsLevelMode)
            {
                HistoryRecord.position = new Vector3(0, HistoryFloorPosY - 0.5f * (mindex - 2), 0.65f);
            }
        }

        tower = Instantiate(obj);
        tower.name = "newtower" + towerIndex;//重新给克隆体命名
        Color color = new Color((TowerColorList[NowColorIndex][0] + RGBLerp.R / 10 * GroupStep) / 255f,
            (TowerColorList[NowColorIndex][1] + RGBLerp.G / 10 * GroupStep) / 255f,
            (TowerColorList[NowColorIndex][2] + RGBLerp.B / 10 * GroupStep) / 255f, 1);
        tower.transform.Find("toweritem").GetComponent<Renderer>().material.color = color;
        // The parent is also set instantly to the tween's target; for mindex up to 2 the formula
        // gives heights above 3, for example 4 at mindex 0.
        TowerPar.transform.position = new Vector3(0, 3 - 0.5f * (mindex - 2), 0);
        tower.transform.position = new Vector3(obj.transform.position.x, 5.75f, obj.transform.position.z);
        tower.transform.SetParent(TowerPar);
    }

    /// <summary>
    /// Handles a drop: measures the moving block against PreTowerBase, ends the run if they no
    /// longer overlap, otherwise leaves a placed copy, scores it and spawns the next block. Even
    /// towerIndex compares Z and odd compares X, matching the spawn direction.
    /// </summary>
    private void SetTowerSP()
    {
        GameObject newTower;//叠合后留下的塔

        // 设置塔是否Perfect
        if (towerIndex % 2 == 0)
        {
            // result is the offset in units of the toweritem length, which makes it comparable
            // with the block's own Z scale held in doDistance.
            float towerLen = length.z * tower.transform.Find("toweritem").localScale.z;
            float zOffSet = Mathf.Abs(tower.transform.position.z - PreTowerBase.transform.position.z);
            float result = zOffSet / towerLen;
            float doDistance = tower.transform.localScale.z;

            // 完全错开，游戏失败
            if (result >= doDistance)
            {
                // No overlap left. The moving block is hidden, not destroyed, so Revive can
                // restore it, and towerIndex is not advanced.
                tower.SetActive(false);

                if (GameData.IsLevelMode)
                {
                    GameData.NowScore = NowScores;
                }

                // Same zoom-out as a finished level, using ScaleList[floor(towerIndex / 10)].
                float scale = ScaleList[(int)Mathf.Ceil(towerIndex / 10)];
                TowerPar.transform.DOScale(scale, 0.5f);//父节点缩放
                TowerPar.transform.position = new Vector3(0, 1, 0);
                HistoryRecord.gameObject.SetActive(false);
                UnityCallJava.Instance.isAdReady("level_fail_mfzs");
                return;
            }

            // The placed piece is a copy of the moving block, parented at once and named with the
            // current index; the original is hidden now and destroyed after both branches.
            newTower = Instantiate(tower);
            newTower.name = "newtower" + towerIndex;
            newTower.transform.SetParent(TowerPar);
            tower.SetActive(false);//让初始塔物体不可见

            // 达到设定完美范围
            if (result / doDistance <= PerfectRate)
            {
                // Example: doDistance 2 and result 0.08 give 0.04, within the default 0.05, so the
                // block snaps onto the one below at full size.
                IsPerfect = true;
                ContinuPerfectTimes += 1;

                // A perfect drop always scores 100. The sound name is the streak mod 8, so clips
                // "1" to "7" then "0" repeat every eight perfects.
                PreScore = 100;
                NowScores += PreScore;

                // 播放音效
                AudioManager.Instance.OncePlay((ContinuPerfectTimes % 8).ToString(), 1.0f);

                if (towerIndex <= 2)
                {
                    // Snapping copies the lower block's X and Z, leaving no offcut; height follows
                    // the same rule as spawning.
                    newTower.transform.position = new Vector3(PreTowerBase.transform.position.x, 4.75f + towerIndex * 0.5f, PreTowerBase.transform.position.z);
                }
                else
                {
                    newTower.transform.position = new Vector3(PreTowerBase.transform.position.x, 5.75f, PreTowerBase.transform.position.z);
                }
                

                //设置特效位置
                Effect.position = new Vector3(newTower.transform.position.x, newTower.transform.position.y - 0.5f, newTower.transform.position.z);
                Effect.localScale = new Vector3(1, 1, 1);
                // Effect frames are 1.12 times the block's X and Z scale.
                effectScaleX = 1.12f * newTower.transform.localScale.x;
                effectScaleY = 1.12f * newTower.transform.localScale.z;

                // Streak 1–4 plays effect1, 5–7 plays effect2 with rings, and 8 or more plays
                // effect3. Turning each off then on re-enables it even if it was already active.
                if (ContinuPerfectTimes <= 4)
                {
                    effect1.SetActive(false);
                    effect1.SetActive(true);
                    effect1kuang.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                }
                else if (4 < ContinuPerfectTimes && ContinuPerfectTimes < 8)
                {
                    effect2.SetActive(false);
                    effect2.SetActive(true);
                    effect2kuang0.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    effect2kuang1.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    KuoSanPar.SetActive(false);
                    KuoSanPar.SetActive(true);
                    // Rings 0 to streak − 4 are shown, each 0.5 smaller than the one before:
                    // streak 5 shows two and streak 7 shows four, so KuoSanArray needs at least
                    // four entries.
                    for (int i = 0; i <= ContinuPerfectTimes - 4; i++)
                    {
                        KuoSanArray[i].SetActive(true);
                        KuoSanArray[i].transform.localScale = new Vector3(effectScaleX - 0.5f * i, effectScaleY - 0.5f * i, 1f);
                    }
                }
                else
                {
                    effect3.SetActive(false);
                    effect3.SetActive(true);
                    effect3.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    effect3kuang.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    KuoSanPar.SetActive(false);
                    KuoSanPar.SetActive(true);
                }
            }
            else
            {
                IsPerfect = false;
                ContinuPerfectTimes = 0;

                // Score is the overlapping fraction times 100, truncated: result 0.5 with
                // doDistance 2 gives (int)(100 × 0.75) = 75.
                PreScore = (int)(100 * (1 - result / doDistance));
                NowScores += PreScore;

                // 播放音效
                AudioManager.Instance.OncePlay("normal", 1.0f);

                // Both blocks have the same width, so the centre of their overlap is the midpoint
                // of their centres.
                float finalZ = (tower.transform.position.z + PreTowerBase.transform.position.z) / 2.0f;

                // The kept piece's Z scale is the overlap, for example 2 − 0.5 = 1.5.
                newTower.transform.localScale = new Vector3(tower.transform.localScale.x, tower.transform.localScale.y, doDistance - result);

                if (towerIndex <= 2)
                {
                    newTower.transform.position = new Vector3(newTower.transform.position.x, 4.75f + towerIndex * 0.5f, finalZ);
                }
                else
                {
                    newTower.transform.position = new Vector3(newTower.transform.position.x, 5.75f, finalZ);
                }
                    

                //生成最终出界的塔
                GameObject outtower = Instantiate(newTower);
                // The offcut takes the rest of the scale, 0.5 in the example, and is placed past
                // finalZ on the side where the moving block overhung.
                outtower.transform.localScale = new Vector3(newTower.transform.localScale.x, newTower.transform.localScale.y, result);
                outtower.transform.SetParent(TowerPar);

                if (finalZ > PreTowerBase.transform.position.z)
                {
                    if (towerIndex <= 2)
                    {
                        outtower.transform.position = new Vector3(outtower.transform.position.x, 4.75f + towerIndex * 0.5f, finalZ + ((towerLen / 2) * PreTowerBase.transform.localScale.z));
                    }
                    else
                    {
                        outtower.transform.position = new Vector3(outtower.transform.position.x, 5.75f, finalZ + ((towerLen / 2) * PreTowerBase.transform.localScale.z));
                    }
                }
                else
                {
                    if (towerIndex <= 2)
                    {
                        outtower.transform.position = new Vector3(outtower.transform.position.x, 4.75f + towerIndex * 0.5f, finalZ - ((towerLen / 2) * PreTowerBase.transform.localScale.z));
                    }
                    else
                    {
                        outtower.transform.position = new Vector3(outtower.transform.position.x, 5.75f, finalZ - ((towerLen / 2) * PreTowerBase.transform.localScale.z));
                    }
                }
                    

                // The Rigidbody lets the offcut fall under physics until the delayed Destroy
                // removes it after 1 s.
                outtower.AddComponent<Rigidbody>();//添加刚体组件

                //每次1s的修改量太大，执行的时候会因为放大期间被碰撞到
                StartCoroutine(() =>
                {
                    Destroy(outtower);//销毁出界的塔
                }, 1f);
            }
        }
        else
        {
            // Same steps as the Z branch, applied to X for odd floors.
            float towerXLen = length.x * tower.transform.Find("toweritem").localScale.x;
            float xOffSet = Mathf.Abs(tower.transform.position.x - PreTowerBase.transform.position.x);
            float result = xOffSet / towerXLen;
            float doDistance = tower.transform.localScale.x;

            // 完全错开，游戏失败
            if (result >= doDistance)
            {
                if (GameData.IsLevelMode)
                {
                    GameData.NowScore = NowScores;
                }

                tower.SetActive(false);
                float scale = ScaleList[(int)Mathf.Ceil(towerIndex / 10)];
                TowerPar.transform.DOScale(scale, 0.5f);//父节点缩放
                TowerPar.transform.position = new Vector3(0, 1, 0);
                HistoryRecord.gameObject.SetActive(false);
                UnityCallJava.Instance.isAdReady("level_fail_mfzs");
                return;
            }

            newTower = Instantiate(tower);
            newTower.name = "newtower" + towerIndex;
            newTower.transform.SetParent(TowerPar);
            tower.SetActive(false);//让初始塔物体不可见

            // 达到设定完美范围
            if (result / doDistance <= PerfectRate)
            {
                IsPerfect = true;
                ContinuPerfectTimes += 1;

                PreScore = 100;
                NowScores += PreScore;

                // 播放音效
                AudioManager.Instance.OncePlay((ContinuPerfectTimes % 8).ToString(), 1.0f);

                if (towerIndex <= 2)
                {
                    newTower.transform.position = new Vector3(PreTowerBase.transform.position.x, 4.75f + towerIndex * 0.5f, PreTowerBase.transform.position.z);
                }
                else
                {
                    newTower.transform.position = new Vector3(PreTowerBase.transform.position.x, 5.75f, PreTowerBase.transform.position.z);
                }

                //设置特效位置
                Effect.position = new Vector3(newTower.transform.position.x, newTower.transform.position.y - 0.5f, newTower.transform.position.z);
                effectScaleX = 1.12f * newTower.transform.localScale.x;
                effectScaleY = 1.12f * newTower.transform.localScale.z;

                if (ContinuPerfectTimes <= 4)
                {
                    effect1.SetActive(false);
                    effect1.SetActive(true);
                    effect1kuang.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                }
                else if (4 < ContinuPerfectTimes && ContinuPerfectTimes < 8)
                {
                    effect2.SetActive(false);
                    effect2.SetActive(true);
                    effect2kuang0.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    effect2kuang1.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    KuoSanPar.SetActive(false);
                    KuoSanPar.SetActive(true);
                    for (int i = 0; i <= ContinuPerfectTimes - 4; i++)
                    {
                        KuoSanArray[i].SetActive(true);
                        KuoSanArray[i].transform.localScale = new Vector3(effectScaleX - 0.5f * i, effectScaleY - 0.5f * i, 1f);
                    }
                }
                else
                {
                    effect3.SetActive(false);
                    effect3.SetActive(true);
                    effect3.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    effect3kuang.transform.localScale = new Vector3(effectScaleX, effectScaleY, 1f);
                    KuoSanPar.SetActive(false);
                    KuoSanPar.SetActive(true);
                }
            }
            else
            {
                IsPerfect = false;
                ContinuPerfectTimes = 0;

                PreScore = (int)(100 * (1 - result / doDistance));
                NowScores += PreScore;

                // 播放音效
                AudioManager.Instance.OncePlay("normal", 1.0f);

                float finalX = (tower.transform.position.x + PreTowerBase.transform.position.x) / 2.0f;

                newTower.transform.localScale = new Vector3(doDistance - result, tower.transform.localScale.y, tower.transform.localScale.z);

                if (towerIndex <= 2)
                {
                    newTower.transform.position = new Vector3(finalX, 4.75f + towerIndex * 0.5f, newTower.transform.position.z);
                }
                else
                {
                    newTower.transform.position = new Vector3(finalX, 5.75f, newTower.transform.position.z);
                }

                //生成最终出界的塔
                GameObject outtower = Instantiate(newTower);
                outtower.transform.SetParent(TowerPar);
                outtower.transform.localScale = new Vector3(result, newTower.transform.localScale.y, newTower.transform.localScale.z);

                if (finalX > PreTowerBase.transform.position.x)
                {
                    if (towerIndex <= 2)
                    {
                        outtower.transform.position = new Vector3(finalX + ((towerXLen / 2) * PreTowerBase.transform.localScale.x), 4.75f + towerIndex * 0.5f, outtower.transform.position.z);
                    }
                    else
                    {
                        outtower.transform.position = new Vector3(finalX + ((towerXLen / 2) * PreTowerBase.transform.localScale.x), 5.75f, outtower.transform.position.z);
                    }
                }
                else
                {
                    if (towerIndex <= 2)
                    {
                        outtower.transform.position = new Vector3(finalX - ((towerXLen / 2) * PreTowerBase.transform.localScale.x), 4.75f + towerIndex * 0.5f, outtower.transform.position.z);
                    }
                    else
                    {
                        outtower.transform.position = new Vector3(finalX - ((towerXLen / 2) * PreTowerBase.transform.localScale.x), 5.75f, outtower.transform.position.z);
                    }
                }
                    

                outtower.AddComponent<Rigidbody>();//添加刚体组件

                //每次1s的修改量太大，执行的时候会因为放大期间被碰撞到
                StartCoroutine(() =>
                {
                    Destroy(outtower);//销毁出界的塔
                }, 1f);
            }
        }

        // Deferred destroy of the hidden original; newTower stays as the placed block.
        Destroy(tower);//销毁初始塔

        // The index advances before the next spawn, so InitTowerChild names, positions and colours
        // the new block for the next floor and uses newTower as its base.
        towerIndex += 1;
        InitTowerChild(towerIndex, newTower);
        GameData.NowFloor = towerIndex;

        // The red line is hidden once the stack reaches the record floor.
        if (towerIndex == HistoryFloor)
        {
            HistoryRecord.gameObject.SetActive(false);
        }

        if (GameData.IsLevelMode)
        {
            // The level's last floor was just placed and InitTowerChild has already shown the
            // settlement panel, so no score event is sent.
            if (towerIndex == NowLevelFloor)
            {
                return;
            }
            else
            {
                // Level mode reports points; endless mode reports the floor count as the score.
                EventData.GetInstance().StartSetScore(NowScores, IsPerfect, ContinuPerfectTimes);
                return;
            }
        }

        EventData.GetInstance().StartSetScore(towerIndex, IsPerfect, ContinuPerfectTimes);
    }

    //根据情况设置星星数量
    private void SetStarFillAmount(bool flag)
    {
        // Fill runs 0–1 within the current band: thresholds 500/1000/1500 and 750 points give
        // StarIndex 1 and fill 0.5; above Star3 it is StarIndex 3 and full.
        if (NowScores <= LevelList[NowLevelIndex][0])
        {
            StarIndex = 0;
            StarFillAmount = (float)NowScores / LevelList[NowLevelIndex][0];
        }
        else if (NowScores <= LevelList[NowLevelIndex][1] && NowScores > LevelList[NowLevelIndex][0])
        {
            StarIndex = 1;
            StarFillAmount = (float)(NowScores - LevelList[NowLevelIndex][0]) / (LevelList[NowLevelIndex][1] - LevelList[NowLevelIndex][0]);
        }
        else if (NowScores > LevelList[NowLevelIndex][1] && NowScores <= LevelList[NowLevelIndex][2])
        {
            StarIndex = 2;
            StarFillAmount = (float)(NowScores - LevelList[NowLevelIndex][1]) / (LevelList[NowLevelIndex][2] - LevelList[NowLevelIndex][1]);
        }
        else
        {
            StarIndex = 3;
            StarFillAmount = 1;
        }

        // The first argument is the number of floors left after the moving one, for example
        // NowLevelFloor 20 and towerIndex 5 give 14.
        EventData.GetInstance().StartSetStar(NowLevelFloor - (towerIndex + 1), StarIndex, StarFillAmount, flag);
    }

    //撤销当前物体
    private void SetReset()
    {
        // Undoes the last placement and needs at least one placed block; the moving block is
        // destroyed and index, floor and score roll back one step.
        Destroy(tower);
        towerIndex -= 1;
        GameData.NowFloor = towerIndex;
        NowScores -= PreScore;

        GameObject belowTower = null;
        if (towerIndex > 0)
        {
            // The block under the one being undone; at floor 0 that is the towerClone template.
            belowTower = TowerPar.Find("newtower" + (towerIndex - 1).ToString()).gameObject;
        }
        else
        {
            belowTower = towerClone;
        }

        // Returning to floor 2 restores the parent's resting height, since floors 0–2 never
        // lowered it.
        if (towerIndex == 2)
        {
            TowerPar.DOMoveY(3, 0.3f, false);
        }


        // Looked up before InitTowerChild runs, whose new block gets the same name but is parented
        // only after 0.2 s.
        GameObject undoneTower = TowerPar.Find("newtower" + towerIndex.ToString()).gameObject;
        // The respawn happens before the old block is destroyed; InitTowerChild already reassigns the
        // current block.
        InitTowerChild(towerIndex, belowTower);
        Destroy(undoneTower);

        // The streak drops by one and never below 0; IsPerfect keeps the last placement's value.
        if (ContinuPerfectTimes > 0)
        {
            ContinuPerfectTimes -= 1;
        }

        // Level mode refreshes the stars with flag false; endless mode sends the floor count.
        if (GameData.IsLevelMode)
        {
            EventData.GetInstance().StartSetScore(NowScores, IsPerfect, ContinuPerfectTimes);
            SetStarFillAmount(false);
        }
        else
        {
            EventData.GetInstance().StartSetScore(towerIndex, IsPerfect, ContinuPerfectTimes);
        }
    }

    //复活重置高度
    private void Revive()
    {
        // The moving block comes back at the full 3 × 0.5 × 3 size, centred on X and Z at its
        // current height, and is shown again.
        tower.transform.localScale = new Vector3(3, 0.5f, 3);
        tower.transform.position = new Vector3(0, tower.transform.position.y, 0);
        tower.SetActive(true);

        // The placed block beneath is widened and centred too, so the next drop has full width to
        // land on.
        if (towerIndex > 0)
        {
            GameObject belowTower = TowerPar.Find("newtower" + (towerIndex - 1).ToString()).gameObject;
            belowTower.transform.localScale = new Vector3(3, 0.5f, 3);
            belowTower.transform.position = new Vector3(0, belowTower.transform.position.y, 0);
        }

        // The red line returns only while the record is still above the current floor.
        if (HistoryFloor > 0 && !GameData.IsLevelMode && HistoryFloor > towerIndex)
        {
            HistoryRecord.gameObject.SetActive(true);
        }

        // 复活回收
        TowerPar.transform.localScale = new Vector3(1, 1, 1);
        // Undoes the failure zoom-out with scale 1 and the spawning height formula, 3 − 0.5 ×
        // (towerIndex − 2), or 3 for the first floors.
        if (towerIndex >= 2)
        {
            TowerPar.transform.position = new Vector3(0, 3 - 0.5f * (towerIndex - 2), 0);
        }
        else
        {
            TowerPar.transform.position = new Vector3(0, 3, 0);
        }
    }

    //再来一局
    private void Restart()
    {
        // ResetScenes clears the stack, then InitColor picks a new colour set and background.
        ResetScenes();//重置场景
        InitColor();//色彩对比度改变
    }

    //重置场景
    private void ResetScenes()
    {
        // The first two children of TowerPar are kept. Destroy is deferred to the end of the
        // frame, so childCount does not shrink during the loop, and hiding each child removes it
        // from view at once.
        for (int i = 2; i < TowerPar.transform.childCount; i++)
        {
            Transform childNodes = TowerPar.transform.GetChild(i);
            if (childNodes != null)
            {
                childNodes.gameObject.SetActive(false);
                Destroy(childNodes.gameObject);
            }
        }
        // Counters return to their start so the next GameBegin spawns floor 0.
        towerIndex = 0;//清空层数
        NowScores = 0;//清空分数
        PreScore = 0;//清空上一次记录
        ContinuPerfectTimes = 0;//清空连续次数

        // The parent jumps to Y −4 and slides back to local Y 3 over 0.5 s.
        TowerPar.position = new Vector3(0, -4, 0);
        TowerPar.transform.localScale = new Vector3(1, 1, 1);
        TowerPar.DOLocalMoveY(3, 0.5f, false);//重来
    }

    // 对塔父节点位置进行控制
    private void SetTowerParPos(bool flag)
    {
        // true slides the stack to its resting local Y 3 and false to −4, both over 0.5 s.
        if (flag)
        {
            TowerPar.DOLocalMoveY(3, 0.5f, false);
        }
        else
        {
            TowerPar.DOLocalMoveY(-4, 0.5f, false);
        }
    }

    //协程
    //启动动画 
    void StartCoroutine(System.Action action, float time)
    {
        // Overload taking an action and a delay; it wraps the action in SleepAnimation and starts
        // it through MonoBehaviour.StartCoroutine.
        currentAnimation = SleepAnimation(action, time);
        StartCoroutine(currentAnimation);
    }
    //等待升空动画时间倒计时，执行回调函数
    IEnumerator SleepAnimation(System.Action action, float time)
    {
        // WaitForSeconds uses scaled time, so the delay stretches if Time.timeScale is lowered.
        yield return new WaitForSeconds(time);
        action();
    }
}
