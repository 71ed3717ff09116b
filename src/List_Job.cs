/*
 * Builds one titled row group of job items from a list of JobInfo. Awake finds the child objects
 * and loads the Item_Job prefab, and it runs before Init when the object is instantiated. Init
 * sets the title from the "end_type" table and grows the panel when the items need a second line.
 * It then creates one item for each info and marks the item that ends each line. One frame later,
 * every item is asked to place its next arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class List_Job : MonoBehaviour
{
    /// <summary>
    /// Items per line. Init uses it to choose the taller layout and to find the items that end a
    /// line.
    /// </summary>
    private const int LineCount = 5;
    private const float TwoLineHeight = 155f;

    private Dictionary<string, Text> mTexts;
    private Dictionary<string, Image> mImages;

    private Transform grid;
    private Transform arrows;

    private GameObject changeLine;

    private List<JobInfo> infos;

    private RectTransform rect;

    private GameObject jobItem;

    private List<Item_Job> items;

    private void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);
        grid = transform.Find("Grid");
        changeLine = transform.Find("ChangeLine").gameObject;

        rect = GetComponent<RectTransform>();

        jobItem = Resources.Load("UI/job_map/Item_Job") as GameObject;
        arrows = transform.Find("NextArrows");

        items = new List<Item_Job>();
    }

    public void Init(List<JobInfo> infos, int type)
    {
        mTexts["JobName"].text = ReadXml.GetData("end_type", type).GetString("name");
        this.infos = infos;

        // With six or more infos, the height becomes TwoLineHeight and the ChangeLine object is
        // shown. Otherwise the prefab's own size is kept.
        if (infos.Count > LineCount)
        {
            Vector2 vec = rect.sizeDelta;
            vec.y = TwoLineHeight;
            rect.sizeDelta = vec;
            changeLine.SetActive(true);
        }

        for (int i = 0; i < infos.Count; i++)
        {
            GameObject obj = Instantiate(jobItem, grid);
            Item_Job item = obj.GetComponent<Item_Job>();
            item.Init(infos[i]);

            // Every fifth item ends a line, and so does the last one. With 7 infos, indexes 4 and
            // 6 call InLineEnd.
            if ((i + 1) % LineCount == 0 || i == infos.Count - 1)
            {
                item.InLineEnd();
            }

            items.Add(item);
        }
        StartCoroutine(SetArrrow());
    }

    IEnumerator SetArrrow()
    {
        // Waits one frame, so that every item has been created and initialised before any of them
        // sets its arrow.
        yield return 1;
        foreach (Item_Job tmp in items)
        {
            tmp.SetNextArrow();
        }
    }
}
