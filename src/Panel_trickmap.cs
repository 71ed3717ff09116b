/*
 * Shows the trick collection as pages of twelve entries, with a completion percentage and a page
 * counter. Start loads every trick id, counts the pages, draws page zero and wires the close, next
 * and back buttons. Next and back move Current_index, whose setter keeps it within the page range,
 * and then call show. show clears the current page's items and calls create_item for each id on
 * the page, which reveals the name and stat bonus only for tricks present in the current record.
 * The first opening also adds a marker to the record and opens a guide panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Panel_trickmap : MonoBehaviour
{
    public GameObject ListGameObject;
    public GameObject ItemGameObject;
    private int current_index;
    /// <summary>
    /// Stat columns read from each trick's data, checked in this order. descs holds the text key
    /// for the entry at the same index, so the two arrays must stay aligned.
    /// </summary>
    private string[] strs = new string[] { "IQ_round", "EQ_round", "imagination_round", "memory_round", "stamination_round" };
    private string[] descs = new string[] { "Trick_AddIQ", "Trick_AddEQ", "Trick_AddImagination", "Trick_AddMemory", "Trick_AddStamination" };
    public List<int> AlltrickInts;
    /// <summary>
    /// Number of pages, set in Start and shown after the slash in the page counter.
    /// </summary>
    int index_count;
    public int Current_index
    {
        get
        {
            return current_index;
        }

        set
        {
            if (value <= 0)
            {
                value = 0;
            }
            // The highest page index is ceil(count / 12 - 1). For example, 30 tricks give
            // ceil(1.5) = 2, so pages 0 to 2, and 24 give 1. With no tricks this bound is -1, and
            // the index becomes -1.
            if (value >= Mathf.CeilToInt(AlltrickInts.Count / 12f - 1))
            {
                value = Mathf.CeilToInt(AlltrickInts.Count / 12f - 1);
            }
            current_index = value;
        }
    }

    public void create_item(int trickid)
    {
        GameObject aGameObject = Instantiate(ItemGameObject, ListGameObject.transform);

        // Undiscovered tricks still read their data, so their hint can name the origin.
        XmlData aXmlData = ReadXml.GetData("trick", trickid);
        if (record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.ContainsKey(trickid))
        {
            aGameObject.transform.Find("name").GetComponent<Text>().text = aXmlData.GetString("name");
            string str = string.Empty;
            // Only the first stat whose value is not the string "0" is shown. With IQ_round "0"
            // and EQ_round "3", the text is the Trick_AddEQ string followed by 3. If every stat is
            // "0", the description stays empty.
            for (int i = 0; i < strs.Length; i++)
            {
                string anInt = aXmlData.GetString(strs[i]);
                if (anInt != 0.ToString())
                {
                    str = ReadXml.GetString(descs[i]) + anInt;
                    break;
                }
            }

            aGameObject.transform.Find("desc").GetComponent<Text>().text = str;
        }
        else
        {
            aGameObject.transform.Find("name").GetComponent<Text>().text = "？？？";
            aGameObject.transform.Find("desc").GetComponent<Text>().text = string.Format(ReadXml.GetString("Trick_MapDesc"), aXmlData.GetString("origin"));
        }
        // A sex of 1 or 2 turns on the matching icon; any other value shows neither.
        int sex = aXmlData.GetInt("sex");
        if (sex == 1)
        {
            aGameObject.transform.Find("Image_Boy").gameObject.SetActive(true);
        }
        else if (sex == 2)
        {
            aGameObject.transform.Find("Image_Girl").gameObject.SetActive(true);
        }

    }
    public void show(int index)
    {
        // An empty list always draws. A filled list is cleared only when the requested page has
        // entries, so asking for a page past the end keeps the current items.
        if (ListGameObject.transform.childCount != 0)
        {
            if (index * 12 < AlltrickInts.Count)
            {

                // Forward index iteration works because Destroy only takes effect at the end of
                // the frame, so childCount and the child order do not change inside this loop.
                for (int i = 0; i < ListGameObject.transform.childCount; i++)
                {
                    Destroy(ListGameObject.transform.GetChild(i).gameObject);
                }
            }
            else
            {
                return;
            }
        }

        // Page n covers indices 12n up to 12n+11, cut at the list end. For example, page 2 of 30
        // tricks creates items 24 to 29.
        for (int i = index*12; i < Mathf.Min( 12 + index * 12, AlltrickInts.Count); i++)
        {
            create_item(AlltrickInts[i]);
        }
        // The counter uses Current_index rather than the index argument, so callers are expected
        // to pass Current_index.
        gameObject.transform.Find("Text").GetComponent<Text>().text = (Current_index + 1).ToString() + "/" + index_count;
    }
    void Start()
    {
        gameObject.transform.Find("close").GetComponent<Button>().onClick.AddListener(delegate
        {
            Destroy(gameObject);
        });
        // AlltrickInts must be set before Current_index is assigned, because its setter reads
        // AlltrickInts.Count.
        AlltrickInts = ReadXml.GetIDList("trick");
        index_count = Mathf.CeilToInt(AlltrickInts.Count / 12f);
        Current_index = 0;

        show(Current_index);

        // Share of all tricks held in the record, as a percent to two places. For example, 7 of 30
        // gives 23.33.
        double percent= System.Math.Round(100f * record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.Count / AlltrickInts.Count,2);
        transform.Find("percent").GetComponent<Text>().text = string.Format(ReadXml.GetString("Trick_MapComplete"),percent, record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.Count,AlltrickInts.Count);
        transform.Find("Text").GetComponent<Text>().text = (Current_index + 1).ToString() + "/" + index_count;
        gameObject.transform.Find("next").gameObject.GetComponent<Button>().onClick.AddListener(delegate
        {
            Current_index++;
            show(Current_index);
        });

        gameObject.transform.Find("back").gameObject.GetComponent<Button>().onClick.AddListener(delegate
        {
            Current_index--;
            show(Current_index);
        });
        // The record keeps 103 once the guide has opened, so the guide appears only on the first
        // visit with this record.
        if (!record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(103))
        {

            record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(103);
            guide_manager.InstanceGuideManager.start_normal_panel((GameObject)Resources.Load("UIpanel/Panel_guide_trickMap"));
        }

    }
}
