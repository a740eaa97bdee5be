/*
 * Forwards ad, analytics and exit requests by method name to the current Android activity, which
 * answers through private handlers it reaches by name on the object called UnityCallJava. An
 * ad-ready answer stores the flag in GameData and, for level_fail_mfzs, opens the revive or
 * settlement panel; a reward answer starts the prop or revive effect through EventData. Instance
 * must have found or made that object before any answer can arrive.
 */
using UnityEngine;

/// <summary>
/// Unity 与 Java 端（广告、统计）的桥
/// </summary>
public class UnityCallJava : MonoBehaviour
{
    private static UnityCallJava _instance;
    private AndroidJavaObject activity;

    public static UnityCallJava Instance
    {
        get
        {
            if (_instance == null)
            {
                // Java 端按名字回调此物体
                GameObject go = GameObject.Find("UnityCallJava") ?? new GameObject("UnityCallJava");
                _instance = go.GetComponent<UnityCallJava>() ?? go.AddComponent<UnityCallJava>();
            }
            return _instance;
        }
    }

    private AndroidJavaObject Activity
    {
        get
        {
            if (activity == null)
            {
                // Looked up once through UnityPlayer.currentActivity and cached for later calls.
                activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            }
            return activity;
        }
    }

    public void isAdReady(string placement)
    {
        Activity.Call("isAdReady", placement);
    }

    public void openAd(string placement)
    {
        Activity.Call("openAd", placement);
    }

    public void TJCustomEvent(string eventName)
    {
        Activity.Call("TJCustomEvent", eventName);
    }

    public bool isSupportExit()
    {
        return Activity.Call<bool>("isSupportExit");
    }

    public void openExitGame()
    {
        Activity.Call("openExitGame");
    }

    //Java 回调：广告已准备
    private void AdReady(string placement)
    {
        // Reached by name from the Java side, like AdNotReady and AdReward, so renaming any of
        // them stops its answer from arriving.
        SetAdReady(placement, true);
    }

    //Java 回调：广告未准备
    private void AdNotReady(string placement)
    {
        SetAdReady(placement, false);
    }

    private void SetAdReady(string placement, bool ready)
    {
        GameData.AdIsReady = ready;
        // 失败时：可复活则打开复活面板，否则结算
        if (placement == "level_fail_mfzs")
        {
            // Revive is offered only when the ad is ready and ReviveTimes is still 0; any other
            // case goes straight to settlement, shows the level_fail ad and logs the level_fail
            // event.
            if (ready && GameData.ReviveTimes == 0)
            {
                UIManager.Instance.ShowPanelWithOutCloseOther("GameRevivePanel");
            }
            else
            {
                UIManager.Instance.ShowPanel("GameSettlementPanel");
                openAd("level_fail");
                TJCustomEvent("level_fail");
            }
        }
    }

    //Java 回调：激励广告奖励
    private void AdReward(string placement)
    {
        if (placement == "dj_mfzs")
        {
            EventData.GetInstance().StartSetPropStatus(GameData.PropBtnID);
        }
        else if (placement == "level_fail_mfzs")
        {
            EventData.GetInstance().StartSetRevive();
        }
    }
}
