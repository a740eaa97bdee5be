/*
 * Quit confirmation dialog: Sure reports an exit_game custom event through the native bridge and
 * then quits the application, while Close and Cancel both just close this panel by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameQuitPanel : MonoBehaviour
{
    [SerializeField] private Button SureBtn;
    [SerializeField] private Button CloseBtn;
    [SerializeField] private Button CancelBtn;

    private void Awake()
    {
        SureBtn.onClick.AddListener(OnSureBtnClick);
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        CancelBtn.onClick.AddListener(OnCancelBtnClick);
    }

    private void OnSureBtnClick()
    {
        UnityCallJava.Instance.TJCustomEvent("exit_game");
        Application.Quit();
    }

    private void OnCancelBtnClick()
    {
        UIManager.Instance.ClosePanel("GameQuitPanel");
    }

    private void OnCloseBtnClick()
    {
        UIManager.Instance.ClosePanel("GameQuitPanel");
    }


}
