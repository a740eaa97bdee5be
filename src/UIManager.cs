/*
 * Shows and hides UI panels in two ways. By name, it toggles entries of the serialized PanelArray
 * through PanelPrefabDic. By integer type, it instantiates a prefab from the type's configured
 * path under PanelRoot and keeps one clone per type in mPanelDic. The by-type path runs ShowPanel,
 * then ShowUIPanel, then LoadPanelByType, and PanelPrefabDic serves as both the name map and the
 * prefab cache for paths. The manager survives scene loads.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;
    public Transform PanelRoot;
    [SerializeField]
    private GameObject[] PanelArray;
    public Dictionary<int, GameObject> mPanelDic = new Dictionary<int, GameObject>();
    private List<GameObject> PreHideUIGroup = new List<GameObject>();//存储关闭的UI
    private Dictionary<string, GameObject> PanelPrefabDic = new Dictionary<string, GameObject>();
    private void Awake()
    {
        for (int i = 0; i < PanelArray.Length; i++)
        {
            // A later array entry with the same name overwrites an earlier one.
            PanelPrefabDic[PanelArray[i].name] = PanelArray[i];
        }
        // Whichever instance runs Awake last becomes Instance; the one before it is destroyed.
        if (Instance != null && Instance != this)
        {
            Destroy(Instance.gameObject);
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowPanel(string panelName)
    {
        foreach (GameObject p in PanelArray)
        {
            p.SetActive(false);//关闭面板
        }
        // An unknown name throws KeyNotFoundException, after every panel has already been
        // deactivated.
        PanelPrefabDic[panelName].SetActive(true);
    }

    public void ShowPanelWithOutCloseOther(string panelName)
    {
        PanelPrefabDic[panelName].SetActive(true);
    }
    public void ClosePanel(string panelName)
    {
        PanelPrefabDic[panelName].SetActive(false);
    }

    public void ShowPanel(int type)
    {
        ShowPanel(type, true);//开启面板
        Debug.Log("ShowPanel");
    }
    public void ShowPanel(int type, bool IsHideAllUI)
    {
        //区分有重复的界面
        if (IsPanelShow(type))
        {
            return;
        }
        // Cleared first so that panels collected by an earlier call are not hidden again.
        PreHideUIGroup.Clear();
        //将其他不显示的UI隐藏
        if (IsHideAllUI)
        {
            foreach (GameObject p in mPanelDic.Values)
            {
                if (p.activeSelf)
                {
                    PreHideUIGroup.Add(p);
                }
            }
        }
        //开启面板
        int index = 0;
        if (PreHideUIGroup.Count > 0)
        {
            // index equals Count only on the final pass, so the hiding and the single ShowUIPanel
            // call happen once. For example, with 3 active panels, i runs 2, 1, 0 and index runs
            // 1, 2, 3.
            for (int i = PreHideUIGroup.Count - 1; i >= 0; i--)
            {
                index++;
                if (PreHideUIGroup.Count == index)
                {
                    for (int k = 0; k < PreHideUIGroup.Count; k++)
                    {
                        PreHideUIGroup[k].gameObject.SetActive(false);
                    }
                    ShowUIPanel(type);
                }
            }
        }
        else
        {
            ShowUIPanel(type);
        }
    }
    public bool IsPanelShow(int type)
    {
        GameObject clonePanel;

        mPanelDic.TryGetValue(type, out clonePanel);

        // A missing type leaves clonePanel null, so this reports false.
        return clonePanel != null && clonePanel.activeSelf;
    }
    public void ShowUIPanel(int type)
    {
        Debug.Log(UIPanel.UIPanelConfig.UIPanelPath((UIPanel.Panel)type));
        // Each call replaces the stored clone for this type with a fresh instance and destroys the old one.
        GameObject oldPanel;
        if (mPanelDic.TryGetValue(type, out oldPanel))
        {
            Destroy(oldPanel);
        }
        mPanelDic[type] = LoadPanelByType(UIPanel.UIPanelConfig.UIPanelPath((UIPanel.Panel)type));
    }
    //加载指定类型的界面
    public GameObject LoadPanelByType(string path)
    {

        GameObject panel = null;
        // Paths share this dictionary with the panel names, so a path equal to a panel name
        // returns that scene object.
        PanelPrefabDic.TryGetValue(path, out panel);
        Debug.Log(panel);
        //判断有无缓存没有再去加载
        if (panel == null)
        {
            panel = Resources.Load<GameObject>(path);
            PanelPrefabDic[path] = panel;
        }

        GameObject clonePanel = GameObject.Instantiate(panel);
        clonePanel.transform.SetParent(PanelRoot);
        // Puts the clone at its new parent's origin.
        clonePanel.transform.localPosition = Vector3.zero;
        //返回界面
        return clonePanel;
    }

}
