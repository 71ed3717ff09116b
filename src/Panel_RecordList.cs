/*
 * Builds the save list when the panel starts: one filled slot per stored record, then empty slots
 * until five are shown. Each slot receives this panel so it can hide it on click, and the close
 * button destroys the panel outright.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_RecordList : MonoBehaviour
{
    Dictionary<string, Text> mTexts;
    Dictionary<string, Image> mImages;
    private Transform list;
    private GameObject recordItem;

    private void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);
        list = mImages["Bg"].transform.Find("List");
        recordItem = Resources.Load("UI/Main_ui/Item_RecordList") as GameObject;
        EventTriggerListener.Get(mImages["Close"].gameObject).onClick = (go) =>
         {
             //关闭
             Destroy(gameObject);
         };
        
    }
    void Start()
    {
        Refresh();
    }
    /// <summary>
    /// 获取存档
    /// </summary>
    public void Refresh()
    {
        foreach(var s in record_manager.InstanceManagerRecord.RecordsList)
        {
            Item_RecordList item = GameObject.Instantiate(recordItem, list).GetComponent<Item_RecordList>();
            item.Init(this.gameObject, s);
        }
        // Counting on from the record total pads the list to five slots: 2 records give 3 empty
        // slots, and 5 or more records add none.
        for(int i= record_manager.InstanceManagerRecord.RecordsList.Count; i<5; i++)
        {
            Item_RecordList item = GameObject.Instantiate(recordItem, list).GetComponent<Item_RecordList>();
            item.Init(this.gameObject);
        }
    }
}
