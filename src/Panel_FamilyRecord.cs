/*
 * Shows the family record window for the current save record. Awake fills gaps in the record's
 * generation-keyed map with no-record entries, reorders the map newest first, then creates one
 * Item_FamilyRecord for each entry under the scroll content. Each item receives this panel so it
 * can reach scroll and grid. The Close button destroys the panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Panel_FamilyRecord : MonoBehaviour {

    private Dictionary<string, Text> mTexts;
    private Dictionary<string, Image> mImages;

    /// <summary>
    /// Public because each item reads scroll and grid in Init; Awake sets both before any item is
    /// created.
    /// </summary>
    public ScrollRect scroll;
    public Transform grid;
    private GameObject recordItem;

    private Item_FamilyRecord[] items;

    private void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);

        scroll = transform.Find("Image_Bg/Scroll View").GetComponent<ScrollRect>();
        grid = scroll.transform.Find("Viewport/Content");
        recordItem = Resources.Load("UI/family/Item_FamilyRecord") as GameObject;

        EventTriggerListener.Get(mImages["Close"].gameObject).onClick = (go) =>
        {
            Destroy(gameObject);
        };

        InitFamilyRecord();

        Init();
    }

    private void InitFamilyRecord()
    {
        // dif is generations played minus stored records, and padding happens only below the
        // maximum with dif above 1. Generations 5, stored key {4} and a maximum of 10 give dif 4
        // and start max(1, 4 - 9) = 1, so keys 1 to 3 are added as no-record.
        int dif = player_data.Instance.Generations - record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord.Count;
        if (record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord.Count < DEF.FamilyRecordMaxCount &&
            dif > 1)
        {
            int start = Mathf.Max(1, dif - (DEF.FamilyRecordMaxCount - record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord.Count));
            for (int i = start; i < dif; i++)
            {
                FamilyRecord f = new FamilyRecord();
                f.isNoRecord = true;
                if (record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord.ContainsKey(i))
                {
                    // A key already present raises dif, extending the loop one step so a later key
                    // is tried in its place.
                    dif++;
                }
                else
                {
                    record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord.Add(i, f);
                }
            }
        }

        // Sorted by descending key, so the newest generation comes first; Init relies on the
        // rebuilt dictionary enumerating in this insertion order.
        record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord = 
            record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord.OrderByDescending(
                p => p.Key
            ).ToDictionary(
                p => p.Key, 
                o => o.Value
            );
    }

    private void Init()
    {
        mTexts["Name"].text = record_manager.InstanceManagerRecord.CurrentRecord.Name;

        mTexts["Desc"].text = string.Format(ReadXml.GetString("FamilyRecord_MaxCount"), DEF.FamilyRecordMaxCount);

        foreach(var kvp in record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord)
        {
            GameObject go = Instantiate(recordItem, grid);
            Item_FamilyRecord item = go.GetComponent<Item_FamilyRecord>();
            // The key is the generation number shown on the card.
            item.Init(this, kvp.Value, kvp.Key);
        }
    }
}
