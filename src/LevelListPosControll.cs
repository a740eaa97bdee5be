using UnityEngine;

public class LevelListPosControll : MonoBehaviour
{
    float ListHeight;
    float Spacing;
    int RecordCount;
    float BaseY;
    void Awake()
    {
        ListHeight=this.gameObject.GetComponent<RectTransform>().rect.height;
        // One thirtieth of the list height, scaled against a 1136-pixel-high screen. A list 3000
        // high on a 1136 screen gives 100.
        Spacing=(ListHeight/30f)*(Screen.height/1136f);
        BaseY=0.44f*Screen.height;
    }
    private void OnEnable() {
        // Read each time the list opens, so levels won since then move it up.
        RecordCount=GameData.List_LevelRecord.Count;
        // Sits at 44% of screen height plus one spacing per record. On a 1136 screen with 3
        // records and spacing 100, y = 799.84.
        this.transform.position=new Vector2(this.gameObject.GetComponent<RectTransform>().rect.position.x,BaseY+RecordCount*Spacing);
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
