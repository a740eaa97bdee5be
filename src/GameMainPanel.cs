/*
 * A main-menu panel that, when enabled, shows a stored record string and the summed stars of all
 * level records, then tweens the title and two mode buttons into place. Each button plays a click
 * sound, tweens the same objects off-screen, and after a delay sets GameData.IsLevelMode and asks
 * UIManager to show the next panel. The delay goes through a private StartCoroutine(Action, float)
 * overload that wraps the action in SleepAnimation and keeps the enumerator in currentAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class GameMainPanel : MonoBehaviour
{

    [SerializeField] private Transform GameName;
    [SerializeField] private Button EndLessModelBtn;
    [SerializeField] private Button LevelModelBtn;

    [SerializeField] private Text scoreText;
    [SerializeField] private Text StarNumText;

    private int StarNum;
    private string HistoryRecord;

    private IEnumerator currentAnimation;

    private void Awake()
    {
        EndLessModelBtn.onClick.AddListener(OnEndLessModelBtnClick);
        LevelModelBtn.onClick.AddListener(OnLevelModelBtnClick);

    }

    private void OnEnable()
    {
        UnityCallJava.Instance.isAdReady("dj_mfzs");
        StarNum = 0;
        HistoryRecord = CommonTool.GetStringPlayerPrefs("HistoryRecord", string.Empty);
        // An empty stored string means no record yet, so "0" is shown instead of a blank label.
        scoreText.text = HistoryRecord != string.Empty ? HistoryRecord : "0";

        for (int i = 0; i < GameData.List_LevelRecord.Count; i++)
        {
            StarNum += GameData.List_LevelRecord[i].starCount;
        }
        // The denominator is fixed at 90, so three records with 3, 2 and 0 stars display "5/90".
        StarNumText.text = StarNum.ToString() + "/" + 90;


        EaseIn(0.5f);




    }

    private void OnEndLessModelBtnClick()
    {

        AudioManager.Instance.OncePlay("click", 1);
        EaseOut(0.5f);
        // The 0.5 s delay equals the slide-out duration, so the next panel appears after the
        // buttons have left.
        StartCoroutine(() =>
        {
            GameData.IsLevelMode = false;
            UIManager.Instance.ShowPanel("GamePlayPanel");
        }, 0.5f);
    }

    private void OnLevelModelBtnClick()
    {

       

        AudioManager.Instance.OncePlay("click", 1);

        EventData.GetInstance().StartSetTowerParPos(false);

        EaseOut(0.5f);
        
        // Here the wait is 0.3 s against a 0.5 s slide-out, so the level-select panel is shown
        // while the tween is still running.
        StartCoroutine(() =>{


            GameData.IsLevelMode = true;
           UIManager.Instance.ShowPanel("GameSelectLevelPanel");

        }, 0.3f);
       
    }

    private void EaseIn(float time)
    {
        LevelModelBtn.transform.DOLocalMoveX(-106 , time);
        EndLessModelBtn.transform.DOLocalMoveX(-17, time);
        GameName.DOLocalMoveY(300, time);
    }

    private void EaseOut(float time)
    {
        LevelModelBtn.transform.DOLocalMoveX(-604, time);
        EndLessModelBtn.transform.DOLocalMoveX(414, time);
        GameName.DOLocalMoveY(800, time);
    }

    private void StartCoroutine(System.Action action, float time)
    {
        currentAnimation = SleepAnimation(action,time);
        // Passing an IEnumerator resolves to MonoBehaviour.StartCoroutine, not to the private
        // overload above, so this call does not recurse.
        StartCoroutine(currentAnimation);
    }

    private IEnumerator SleepAnimation(System.Action action,float time)
    {
        yield return new WaitForSeconds(time);

        action();
    }


}
