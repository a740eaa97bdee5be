/*
 * Runs the in-round HUD for both endless and level play. Each enable restores the pre-round layout
 * and subscribes to EventData for score, star progress and power-up grants, and OnDisable removes
 * exactly those handlers. Begin eases the menu buttons out and, 0.5 s later, starts the game and
 * swaps to the single stacking button. Power-ups are granted directly when ads are off; otherwise
 * SetPropStatus shows the matching button when StartSetPropStatus fires. First-run guides are
 * paged with GoOnBtn and marked done in player prefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UIWidgetsSamples;

public class GamePlayPanel : MonoBehaviour
{
    [SerializeField] private Transform ReadyImg;
    [SerializeField] private Button CancelBtn;
    public Button GetRetardBtn;
    public Button GetResetBtn;
    [SerializeField] private Button GameBeginBtn;
    [SerializeField] private Button PileupBtn;
    public Button RetardBtn;
    public Button ResetBtn;
    [SerializeField] private Text score;
    [SerializeField] private GameObject perfectImgContinu;
    [SerializeField] private GameObject perfectImg;
    [SerializeField] private GameObject ScoreBg;
    [SerializeField] private Text perfectTimes;
    [SerializeField] private GameObject Mask;
    [SerializeField] private GameObject StarImgs;
    [SerializeField] private GameObject RemainingTower;
    [SerializeField] private Text RemainingTowerNum;
    [SerializeField] private GameObject[] StarImgArray;
    [SerializeField] private GameObject CommonGuide;
    [SerializeField] private GameObject[] CommonGuideArray;
    [SerializeField] private GameObject LevelModelGuide;
    [SerializeField] private GameObject[] LevelModelGuideArray;
    [SerializeField] private Button GoOnBtn;
    [SerializeField] private GameObject Adtips;

    /// <summary>
    /// Set by the StartCoroutine overload to the enumerator of the most recently scheduled delayed
    /// action; earlier ones keep running.
    /// </summary>
    IEnumerator currentAnimation;
    private List<float> StarimgFillAmount = new List<float>();
    /// <summary>
    /// One flag per star: true means its pop animation has not played yet in this level.
    /// InitLevelData re-arms them by indexing with StarImgArray.Length, so StarImgArray must hold
    /// at most three entries.
    /// </summary>
    private bool[] StartStarAnimation = {true, true, true};
    private int GuideSteps;
    private bool IsEndLessModelGuide;
    private bool IsLevelModelGuide;

    private void Awake()
    {
        GetRetardBtn.onClick.AddListener(OnGetRetardBtnClick);
        GetResetBtn.onClick.AddListener(OnGetResetBtnClick);
        GameBeginBtn.onClick.AddListener(OnGameBeginBtnClick);
        RetardBtn.onClick.AddListener(OnRetardBtnClick);
        ResetBtn.onClick.AddListener(OnResetBtnClick);
        CancelBtn.onClick.AddListener(OnCancelBtnClick);
        GoOnBtn.onClick.AddListener(OnGoOnBtnClick);

       // A guide counts as pending while its pref key is missing or empty; OnGoOnBtnClick writes
       // "true" once the last page is passed, so each guide keeps appearing until it has been
       // completed once.
       IsEndLessModelGuide = CommonTool.GetStringPlayerPrefs("EndLessModelGuide", string.Empty)==string.Empty;
       IsLevelModelGuide = CommonTool.GetStringPlayerPrefs("LevelModelGuide", string.Empty)==string.Empty;
    }

    void OnEnable()
    {
        // Resets to the pre-round layout: power-up and begin buttons visible, stacking button
        // hidden.
        InitBtns(false);
        
        // The bought power-up buttons and the guide button are hidden here because InitBtns
        // handles only the "get" buttons, begin, stacking, mask and cancel.
        GoOnBtn.gameObject.SetActive(false);
        RetardBtn.gameObject.SetActive(false);
        ResetBtn.gameObject.SetActive(false);

        score.text = "0";
        perfectImg.SetActive(false);
        perfectImgContinu.SetActive(false);
        ScoreBg.SetActive(false);
        StarImgs.SetActive(false);
        Adtips.SetActive(false);
        RemainingTower.SetActive(false);

        //方块移动计数
        EventData.GetInstance().StartSetScore += SetScoreText;

        //设置已放置楼层
        EventData.GetInstance().StartSetStar += SetStarFillAmount;

        //设置道具是否可用
        EventData.GetInstance().StartSetPropStatus += SetPropStatus;

        //开始放置楼层事件
        EventTriggerListener.Get(PileupBtn.gameObject).onDown += OnPileupBtnClick;

        EventData.GetInstance().StartSetTowerParPos(true);

        ReadyImg.gameObject.SetActive(true);

        EaseIn(0.5f);

        if (IsEndLessModelGuide)
        {
            CommonGuide.SetActive(true);
            GoOnBtn.gameObject.SetActive(true);
        }

        UnityCallJava.Instance.isAdReady("level_win");
        
    }

    /// <summary>
    /// Removes the same four handlers OnEnable adds, so each enable/disable cycle leaves a single
    /// subscription and no handler reaches a hidden panel.
    /// </summary>
    void OnDisable()
    {
        EventData.GetInstance().StartSetScore -= SetScoreText;

        //设置已放置楼层
        EventData.GetInstance().StartSetStar -= SetStarFillAmount;

        EventData.GetInstance().StartSetPropStatus -= SetPropStatus;

        //开始放置楼层事件
        EventTriggerListener.Get(PileupBtn.gameObject).onDown -= OnPileupBtnClick;
        
    }

    private void InitBtns(bool flag)
    {
        GetRetardBtn.gameObject.SetActive(!flag);
        GetResetBtn.gameObject.SetActive(!flag);
        GameBeginBtn.gameObject.SetActive(!flag);
        PileupBtn.gameObject.SetActive(flag);
        Mask.gameObject.SetActive(!flag);
        CancelBtn.gameObject.SetActive(!flag);
    }

    /// <summary>
    /// Level mode returns to level selection and passes false to StartSetTowerParPos, the
    /// counterpart of the true sent from OnEnable; endless mode returns to the main panel.
    /// </summary>
    private void OnCancelBtnClick()
    {
        AudioManager.Instance.OncePlay("click");

        EaseOut(0.5f);

        if (GameData.IsLevelMode)
        {
            UIManager.Instance.ShowPanel("GameSelectLevelPanel");
            EventData.GetInstance().StartSetTowerParPos(false);
        }
        else
        {
            UIManager.Instance.ShowPanel("GameMainPanel");
        }
    }

    private void OnGetRetardBtnClick()
    {
        AudioManager.Instance.OncePlay("click");

        // With ads on, GameData.PropBtnID is set to 0 for the slowdown (the reset handler uses 1),
        // matching the 0/other split in SetPropStatus. If no ad is ready, the tip shows for 2 s
        // and nothing is granted. With ads off, the button swap happens at once.
        if (GameData.ADswitch)
        {
            UnityCallJava.Instance.isAdReady("dj_mfzs");

            GameData.PropBtnID = 0;

            if (GameData.AdIsReady)
            {
                UnityCallJava.Instance.openAd("dj_mfzs");
            }
            else
            {
                Adtips.SetActive(true);
                StartCoroutine(()=>{Adtips.SetActive(false);},2f);
            }
        }
        else
        {
            GetRetardBtn.gameObject.SetActive(false);
            RetardBtn.gameObject.SetActive(true);
        }
    }

    public void GetRetardCallBack()
    {
        GetRetardBtn.gameObject.SetActive(false);
        RetardBtn.gameObject.SetActive(true);
    }

    private void OnGetResetBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        if (GameData.ADswitch)
        {
            GameData.PropBtnID = 1;
            UnityCallJava.Instance.isAdReady("dj_mfzs");
            if (GameData.AdIsReady)
            {
                UnityCallJava.Instance.openAd("dj_mfzs");
            }
            else
            {
                Adtips.SetActive(true);
                StartCoroutine(()=>{Adtips.SetActive(false);},2f);
            }
        }
        else
        {
            GetResetBtn.gameObject.SetActive(false);
            ResetBtn.gameObject.SetActive(true);
        }
    }

    public void GetResetCallBack()
    {
        GetResetBtn.gameObject.SetActive(false);
        ResetBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reveals the bought power-up for the given ID: 0 is the slowdown, and any other value is the
    /// reset.
    /// </summary>
    void SetPropStatus(int propBtnID)
    {
        if (propBtnID == 0)
        {
            GetRetardCallBack();
        }
        else
        {
            GetResetCallBack();
        }
    }
    /// <summary>
    /// The 0.5 s delay matches the ease-out tween, so the game starts and the layout swaps only
    /// after the buttons have left the screen; the level guide, by contrast, opens immediately.
    /// </summary>
    private void OnGameBeginBtnClick()
    {
        AudioManager.Instance.OncePlay("click");

        EaseOut(0.5f);
        
        if (GameData.IsLevelMode)
        {
            InitLevelData();
        }
        
        StartCoroutine(()=>{EventData.GetInstance().StartGame();InitBtns(true);ScoreBg.SetActive(true);ReadyImg.gameObject.SetActive(false);},0.5f);
        
        if (GameData.IsLevelMode&&IsLevelModelGuide)
        {
            LevelModelGuide.SetActive(true);
            GoOnBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears every star fill and re-arms its animation so that a new level starts with zero stars
    /// shown.
    /// </summary>
    private void InitLevelData()
    {
        StarImgs.SetActive(true);
        RemainingTower.SetActive(true);
        for (int i = 0; i < StarImgArray.Length;i++)
        {
            StarImgArray[i].GetComponent<Image>().fillAmount = 0;
            StartStarAnimation[i] = true;
        }
    }

    /// <summary>
    /// Pointer-down handler that unhooks itself after firing and rehooks 0.2 s later, so at most
    /// one StartTower call happens per 0.2 s however fast the player taps.
    /// </summary>
    private void OnPileupBtnClick(GameObject go)
    {
        EventData.GetInstance().StartTower();
        EventTriggerListener.Get(PileupBtn.gameObject).onDown -= OnPileupBtnClick;
        StartCoroutine(()=>{EventTriggerListener.Get(PileupBtn.gameObject).onDown += OnPileupBtnClick;},0.2f);
    }
    /// <summary>
    /// Halves the speed for 15 s and then doubles it back, so 5 becomes 2.5 and returns to 5. The
    /// button hides at once, so each grant can be used only once.
    /// </summary>
    private void OnRetardBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        RetardBtn.gameObject.SetActive(false);
        GameData.speed /= 2;
        GameData.IsRetard = true;
        StartCoroutine((() =>
        {
            GameData.speed *= 2;
            GameData.IsRetard = false;
        }),15f);

    }
    private void OnResetBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        // At floor 0 there is nothing to undo, so the click is ignored and the power-up is kept.
        if (GameData.NowFloor == 0)
        {
            return;
        }
        EventData.GetInstance().StartReset();
        ResetBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each click advances GuideSteps. While it is below the page count, page GuideSteps-1 is
    /// hidden and page GuideSteps is shown; when it equals the count, the guide closes and is saved
    /// as done. With three pages, clicks 1 and 2 move to pages 1 and 2, and click 3 closes the
    /// guide.
    /// </summary>
    private void OnGoOnBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        GuideSteps ++;
        if (CommonGuide.activeSelf)
        {
            if (GuideSteps==CommonGuideArray.Length)
            {
                CommonGuide.SetActive(false);
                GuideSteps = 0;
                GoOnBtn.gameObject.SetActive(false);
                IsEndLessModelGuide = false;

                CommonTool.SetStringPlayerPrefs("EndLessModelGuide","true");
                return;

            }else
            {
                CommonGuideArray[GuideSteps-1].SetActive(false);
                CommonGuideArray[GuideSteps].SetActive(true);
            }
        }
        if (LevelModelGuide.activeSelf)
        {
            if (GuideSteps==LevelModelGuideArray.Length)
            {
                LevelModelGuide.SetActive(false);
                GuideSteps = 0;
                GoOnBtn.gameObject.SetActive(false);
                IsLevelModelGuide = false;
                CommonTool.SetStringPlayerPrefs("LevelModelGuide","true");
                return;

            }else
            {
                LevelModelGuideArray[GuideSteps-1].SetActive(false);
                LevelModelGuideArray[GuideSteps].SetActive(true);
            }
        }
    }

    /// <summary>
    /// times selects the badge: 1 shows the single perfect image, above 1 shows the streak image
    /// with its count, and 0 hides both.
    /// </summary>
    void SetScoreText(int shownScore,bool IsPerfect,int times)
    {
        score.text = shownScore.ToString();
        perfectImg.SetActive(times==1);
        perfectImgContinu.SetActive(times>1);
        perfectTimes.text = times.ToString();

    }

    /// <summary>
    /// StarIndex is the number of stars already earned and FillAmount the progress toward the next
    /// one. With StarIndex 2 and FillAmount 0.4, star 2 fills to 40% while star 1 is forced full
    /// and pops once.
    /// </summary>
    void SetStarFillAmount(int RemainingFloor,int StarIndex,float FillAmount,bool flag)
    {
        if (!flag)
        {
            for (int index = 1; index < StarImgArray.Length;index++)
            {
                StarImgArray[index].GetComponent<Image>().fillAmount = 0;
            }
        }

        GameData.NowLevelStarNum = StarIndex;
        RemainingTowerNum.text = "剩余"+RemainingFloor;
        // StarIndex 3 means all stars are earned, so there is no partial star to fill.
        if (StarIndex<=2)
        {
            StarImgArray[StarIndex].GetComponent<Image>().fillAmount = FillAmount;
        }

        //点亮星星，并有动画

        if (StarIndex>0)
        {
            //保证是满星才有此动画
            if (StarImgArray[StarIndex - 1].GetComponent<Image>().fillAmount != 1)
            {
                StarImgArray[StarIndex - 1].GetComponent<Image>().fillAmount = 1;
            }

            // The flag limits the 1.2x scale-up, and the return to 1x 0.5 s later, to one play per
            // star per level.
            if (StartStarAnimation[StarIndex-1])
            {
                StartStarAnimation[StarIndex-1] = false;
                StarImgArray[StarIndex - 1].transform.DOScale(1.2f, 0.5f);
                StartCoroutine(() =>
                {
                    StarImgArray[StarIndex - 1].transform.DOScale(1f, 0.5f);
                }, 0.5f);

            }


        }



    }
    private void EaseIn(float time)
    {
        GetRetardBtn.transform.DOLocalMoveX(-134, time);
        GetResetBtn.transform.DOLocalMoveX(134, time);
        GameBeginBtn.transform.DOLocalMoveY(-172, time);
        ReadyImg.DOLocalMoveY(458, time);
    }

    private void EaseOut(float time)
    {
        GetRetardBtn.transform.DOLocalMoveX(-407, time);
        GetResetBtn.transform.DOLocalMoveX(407, time);
        GameBeginBtn.transform.DOLocalMoveY(-680, time);
        ReadyImg.DOLocalMoveY(766, time);
    }
    
    /// <summary>
    /// Runs action once after time seconds as a coroutine on this component. Like any Unity
    /// coroutine, it stops if the GameObject is deactivated first, and the action is then skipped.
    /// </summary>
    void StartCoroutine(System.Action action, float time)
    {
        currentAnimation = SleepAnimation(action, time);
        this.StartCoroutine(currentAnimation);
    }
    
    IEnumerator SleepAnimation(System.Action action, float time)
    {
        yield return new WaitForSeconds(time);
        action();
    }


}
