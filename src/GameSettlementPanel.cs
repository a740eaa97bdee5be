/*
 * Builds the result screen from GameData according to the mode. Level mode decides whether Next
 * Level appears, lights the earned stars, merges and saves the per-level record keeping the higher
 * star count, and compares the score with the level's target. Endless mode compares the reached
 * floor with the stored best and saves a new best. Every exit button resets revive count, speed
 * and floor, eases the buttons out, then fires StartRestart and opens its target panel 0.5 s
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameSettlementPanel : MonoBehaviour
{
    [SerializeField] private Button ReturnMainBtn;
    [SerializeField] private Button RestartBtn;
    [SerializeField] private Button NextLevelBtn;
    [SerializeField] private Button SelectLevelBtn;
    [SerializeField] private GameObject EndlessMode;
    [SerializeField] private GameObject LevelMode;
    [SerializeField] private GameObject NoNewRecord;
    [SerializeField] private GameObject NewRecord;
    [SerializeField] private Text NowScore;
    [SerializeField] private Text MaxScore;
    [SerializeField] private Text LevelScore;
    [SerializeField] private Text NewRecordScore;
    [SerializeField] private GameObject[] StarImgArray;

    [SerializeField] private GameObject NoAchieve;
    [SerializeField] private GameObject Achieve;
    [SerializeField] private Image NoAchieveImg;
    [SerializeField] private Text NoAchieveName;
    [SerializeField] private Text NoAchieveScore;
    [SerializeField] private Image AchieveImg;
    [SerializeField] private Text AchieveName;

    private string HistoryRecord;
    private PlayerLevelRecord levelRecord;

    private List<List<int>> LevelList = new List<List<int>>();

    private int LevelIndex;

    IEnumerator currentAnimation;

    private void Awake()
    {
        ReturnMainBtn.onClick.AddListener(OnReturnMainBtnClick);
        RestartBtn.onClick.AddListener(OnRestartBtnClick);
        NextLevelBtn.onClick.AddListener(OnNextLevelBtnClick);
        SelectLevelBtn.onClick.AddListener(OnSelectLevelBtnClick);
    }


    void OnEnable()
    {
        LevelMode.SetActive(GameData.IsLevelMode);
        EndlessMode.SetActive(!GameData.IsLevelMode);
        NextLevelBtn.gameObject.SetActive(false);
        SelectLevelBtn.gameObject.SetActive(GameData.IsLevelMode);
        if (GameData.IsLevelMode)
        {
            // Next Level appears for levels below 15 with at least 2 stars, and for level 15 and
            // above only with all 3: level 14 with 2 stars shows it, and level 15 with 2 stars
            // does not.
            if (GameData.NowSelectLevel<15&&GameData.NowLevelStarNum>=2)
            {
                NextLevelBtn.gameObject.SetActive(true);
            }else if (GameData.NowSelectLevel>=15&&GameData.NowLevelStarNum==3)
            {
                NextLevelBtn.gameObject.SetActive(true);
            }
            else
            {
                NextLevelBtn.gameObject.SetActive(false);
            }

            LevelList = GameData.LevelList;

            // NowSelectLevel is 1-based; LevelIndex is the 0-based position in LevelList,
            // LevelImgArray and LevelName.
            LevelIndex = GameData.NowSelectLevel - 1;
            LevelScore.text = GameData.NowScore.ToString();

            for (int index = 0; index < StarImgArray.Length; index++)
            {
                StarImgArray[index].SetActive(false);
            }

            // Lights the first NowLevelStarNum stars after hiding them all, so that count must not
            // exceed StarImgArray.Length.
            for (int index = 0; index < GameData.NowLevelStarNum; index++)
            {
                StarImgArray[index].SetActive(true);
            }

            // Reloads the saved records into GameData.List_LevelRecord before this result is
            // merged.
            CommonTool.GetLevelRecord();
            
            PlayerData.GetInstance().list_levelScore = GameData.List_LevelRecord;
            levelRecord.starCount = GameData.NowLevelStarNum;
            levelRecord.LevelIndex = GameData.NowSelectLevel;
            // Entry i-1 holds level i. A level beyond the stored count is appended, and an
            // existing entry is replaced only by a result with more stars, so 2 stored and 1
            // earned keeps 2. The merged list is then saved and copied back into GameData.
            if (levelRecord.LevelIndex>GameData.List_LevelRecord.Count)
            {
                PlayerData.GetInstance().list_levelScore.Add(levelRecord);
            }else if (PlayerData.GetInstance().list_levelScore[levelRecord.LevelIndex-1].starCount<levelRecord.starCount)
            {
                PlayerData.GetInstance().list_levelScore[levelRecord.LevelIndex-1] = levelRecord;
            }

            PlayerDataOperator.GetInstance().SavePlayerData();
            GameData.List_LevelRecord = PlayerData.GetInstance().list_levelScore;
            //关卡成就
            if (GameData.NowScore >= LevelList[LevelIndex][2])
            {
                NoAchieve.SetActive(false);
                Achieve.SetActive(true);
                AchieveImg.overrideSprite = ResolveXml.LevelImgArray[LevelIndex];
                AchieveName.text = ResolveXml.LevelName[LevelIndex];
            }
            else
            {
                NoAchieve.SetActive(true);
                Achieve.SetActive(false);
				NoAchieveImg.overrideSprite = ResolveXml.LevelImgArray[LevelIndex];
                NoAchieveName.text = ResolveXml.LevelName[LevelIndex] + " 还差";
                NoAchieveScore.text = (LevelList[LevelIndex][2] - GameData.NowScore).ToString();
            }

        }
        else
        {
            // A missing record counts as 0. Endless results compare floors, and a tie is not a new
            // record: stored 12 and floor 12 shows both values without saving.
            HistoryRecord = CommonTool.GetStringPlayerPrefs("HistoryRecord", string.Empty);
            
            if (HistoryRecord==string.Empty)
            {
                HistoryRecord = "0";
            }

            if (int.Parse(HistoryRecord)>=GameData.NowFloor)
            {
                NoNewRecord.SetActive(true);
                NewRecord.SetActive(false);
                NowScore.text = GameData.NowFloor.ToString();
                MaxScore.text = HistoryRecord;
            }
            else
            {
                NoNewRecord.SetActive(false);
                NewRecord.SetActive(true);
                NewRecordScore.text = GameData.NowFloor.ToString();
                CommonTool.SetStringPlayerPrefs("HistoryRecord", GameData.NowFloor.ToString());
            }
        }

        BtnEaseIn(0.5f);

    }
    
    /// <summary>
    /// All four exit buttons share this reset of revive count, speed (back to 5) and floor; the 0.5
    /// s delay lets BtnEaseOut finish before StartRestart and the panel switch.
    /// </summary>
    private void OnReturnMainBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        BtnEaseOut(0.5f);
        GameData.ReviveTimes = 0;
        GameData.speed = 5f;
        GameData.NowFloor = 0;
        StartCoroutine(() =>
        {
            EventData.GetInstance().StartRestart();
            UIManager.Instance.ShowPanel("GameMainPanel");
        }, 0.5f);
    }

    private void OnRestartBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        BtnEaseOut(0.5f);
        GameData.ReviveTimes = 0;
        GameData.speed = 5f;
        GameData.NowFloor = 0;
        StartCoroutine(() =>
        {
            EventData.GetInstance().StartRestart();
            UIManager.Instance.ShowPanel("GamePlayPanel");
        }, 0.5f);
    }

    private void OnNextLevelBtnClick()
    {
        AudioManager.Instance.OncePlay("click");

        // Incremented before the restart so that the play panel opens on the following level.
        GameData.NowSelectLevel ++;

        BtnEaseOut(0.5f);
        GameData.ReviveTimes = 0;
        GameData.speed = 5f;
        GameData.NowFloor = 0;
        StartCoroutine(() =>
        {
            EventData.GetInstance().StartRestart();
            UIManager.Instance.ShowPanel("GamePlayPanel");
        }, 0.5f);
    }

    private void OnSelectLevelBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        BtnEaseOut(0.5f);
        GameData.ReviveTimes = 0;
        GameData.speed = 5f;
        GameData.NowFloor = 0;
        StartCoroutine(() =>
        {
            EventData.GetInstance().StartRestart();
            UIManager.Instance.ShowPanel("GameSelectLevelPanel");
        }, 0.5f);
    }

    /// <summary>
    /// On-screen positions; BtnEaseOut holds the matching off-screen ones.
    /// </summary>
    private void BtnEaseIn(float time)
    {
        ReturnMainBtn.transform.DOLocalMoveX(-236, time);
        RestartBtn.transform.DOLocalMoveX(236, time);
        NextLevelBtn.transform.DOLocalMoveX(162, time);
        SelectLevelBtn.transform.DOLocalMoveX(-162, time);
    }
    
    private void BtnEaseOut(float time)
    {
        ReturnMainBtn.transform.DOLocalMoveX(-404, time);
        RestartBtn.transform.DOLocalMoveX(404, time);
        NextLevelBtn.transform.DOLocalMoveX(404, time);
        SelectLevelBtn.transform.DOLocalMoveX(-404, time);
    }
    
    /// <summary>
    /// Runs action once after time seconds; currentAnimation keeps only the latest one.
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
