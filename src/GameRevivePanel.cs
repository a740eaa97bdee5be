/*
 * Offers a revive for ten seconds after a failure. Each enable resets time to 10 and starts a
 * per-second countdown coroutine for the label, while Update drains the radial mask smoothly from
 * the same field. Revive opens an ad. ReviveCallBack, hooked to StartSetRevive only while the
 * panel is enabled, counts the revive, fires StartRevive and closes the panel. Cancel or expiry
 * shows settlement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameRevivePanel : MonoBehaviour
{
    [SerializeField] private Button ReviveBtn;
    [SerializeField] private Button CancelBtn;
    [SerializeField] private Text scoreText;
    [SerializeField] private GameObject TimingMask;
    [SerializeField] private Text timeText;
    private float time;
    private float fillAmount;

    private void Awake()
    {
        ReviveBtn.onClick.AddListener(OnReviveBtnClick);
        CancelBtn.onClick.AddListener(OnCancelBtnClick);
        // Read only here, so Update drains the mask only when the mask's initial fill is above
        // zero.
        fillAmount = TimingMask.GetComponent<Image>().fillAmount;
    }
    
    private void OnEnable()
    {
        time = 10;
        timeText.text = "10";

        StartCoroutine(Timer(time));

        EventData.GetInstance().StartSetRevive += ReviveCallBack;
    }
    
    private void OnDisable()
    {
        EventData.GetInstance().StartSetRevive -= ReviveCallBack;
    }    

    private void OnReviveBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        UnityCallJava.Instance.openAd("level_fail_mfzs");

    }

    public static void ReviveCallBack()
    {
        GameData.ReviveTimes++;
        EventData.GetInstance().StartRevive();
        UIManager.Instance.ClosePanel("GameRevivePanel");
    }

    private void OnCancelBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        UIManager.Instance.ShowPanel("GameSettlementPanel");
        
        UnityCallJava.Instance.openAd("level_fail");
        UnityCallJava.Instance.TJCustomEvent("level_fail");
    }

    /// <summary>
    /// The parameter is a copy, so the label counts from 9 down to 0 on its own while Update
    /// decrements the field; after ten ticks the settlement panel opens.
    /// </summary>
    IEnumerator Timer(float time)
    {
        while (time>0)
        {
            yield return new WaitForSeconds(1f);
            time --;
            timeText.text = time.ToString();
        }
        UIManager.Instance.ShowPanel("GameSettlementPanel");
    }

    private void Update()
    {
        if (fillAmount>0)
        {
            time -= Time.deltaTime;
            // time / 10 maps the remaining seconds to fill; for example, 7.5 s left gives 0.75.
            TimingMask.GetComponent<Image>().fillAmount = time / 10;
        }
    }
}
