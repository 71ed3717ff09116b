/*
 * Renders one slot of the save list and decides, on click, which panel opens next. A slot with a
 * record shows its name, detail line and recent marker, while a slot without one shows the
 * new-game label. Every click hides the list panel passed to Init, and the panel that opens can
 * show it again later.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Item_RecordList:MonoBehaviour
{
    Dictionary<string, Text> mTexts;
    private GameObject continuePanel;
    private GameObject newPanel;
    private void Awake()
    {
        mTexts = UI.GetText(transform);
        // Holds the prefab whose panel_startgames component shows an existing save; the prefab on
        // the next line carries Panel_restart instead.
        continuePanel = Resources.Load("UIpanel/Panel_newgame") as GameObject;
        newPanel = Resources.Load("UIpanel/Panel_restart") as GameObject;
    }
    public void Init(GameObject panel, record rec=null)
    {
        if (rec != null)
        {
            mTexts["Name"].text = rec.Name;
            mTexts["Detail"].text = string.Format(ReadXml.GetString("Record_Detail"),rec.Generations,rec.age);
            mTexts["Recent"].transform.parent.gameObject.SetActive(rec.isRecent);
        }
        else
        {
            mTexts["NewGame"].gameObject.SetActive(true);
        }
        EventTriggerListener.Get(this.gameObject).onClick = (go) =>
         {
             //点击显示已保存的开始界面
             if (rec == null)
             {
                 GameObject s = GameObject.Instantiate(newPanel, UIManager.instance.Canvas_transform);
                 s.GetComponent<Panel_restart>().Init(panel);
             }
             else if (rec.Name == string.Empty)
             {
                 // A record with an empty name opens the naming panel in rename mode rather than
                 // the details panel.
                 Panel_restart s = GameObject.Instantiate(newPanel, UIManager.instance.Canvas_transform).GetComponent<Panel_restart>();
                 s.Init(panel);
                 s.SetNullName(rec);
             }
             else
             {
                 GameObject SaveGameObject_temp = Instantiate(continuePanel, UIManager.instance.Canvas_transform);
                 SaveGameObject_temp.GetComponent<panel_startgames>().refresh_data(rec,panel);
             }
             panel.SetActive(false);
         };
    }
}
