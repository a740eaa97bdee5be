/*
 * Level-selection screen. isOpen becomes true on the first disable, so the tile view is refreshed
 * on every enable after the first; the back button returns to the main panel and passes true to
 * StartSetTowerParPos.
 */
using System.Collections.Generic;
using UIWidgetsSamples;
using UnityEngine;
using UnityEngine.UI;

public class GameSelectLevelPanel : MonoBehaviour
{
    [SerializeField] private Button CancelBtn;
    [SerializeField] private Transform List;
    public TileViewSample  tileview;
    private bool isOpen;

    private void Awake()
    {
        CancelBtn.onClick.AddListener(OnCloseBtnClick);
    }

    private void OnEnable()
    {
        if(isOpen)
        {
            tileview.UpdateItems();
        }
    }

    private void OnDisable()
    {
        isOpen = true;
    }
    private void OnCloseBtnClick()
    {
        AudioManager.Instance.OncePlay("click");
        UIManager.Instance.ShowPanel("GameMainPanel");
        EventData.GetInstance().StartSetTowerParPos(true);
    }
}
