// Stand-in for the UI widgets asset's sample tile view: one tile a level, with its stars.
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
    public class TileViewSample : MonoBehaviour
    {
        void Start()
        {
            UpdateItems();
        }

        public void UpdateItems()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            for (int level = 1; level <= GameData.LevelList.Count; level++)
            {
                GameObject tile = new GameObject("Level " + level);
                tile.transform.SetParent(transform);
                int stars = level <= GameData.List_LevelRecord.Count ? GameData.List_LevelRecord[level - 1].starCount : 0;
                tile.AddComponent<Text>().text = stars.ToString();
                Button button = tile.AddComponent<Button>();
                // Records are kept in level order, so one level past them is open
                if (level <= GameData.List_LevelRecord.Count + 1)
                {
                    int chosen = level;
                    button.onClick.AddListener(() => Choose(chosen));
                }
            }
        }

        private void Choose(int level)
        {
            AudioManager.Instance.OncePlay("click");
            GameData.NowSelectLevel = level;
            UIManager.Instance.ShowPanel("GamePlayPanel");
        }
    }
}
