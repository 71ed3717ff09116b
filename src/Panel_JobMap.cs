/*
 * Shows every job list in a scroll view, one List_Job for each entry of
 * JobManager.Instance.JobDictionary. Awake wires the Close button, fills the list and then starts
 * a one-frame coroutine. That coroutine sets the CanvasGroup alpha to 1, so the panel appears only
 * after the lists have been built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_JobMap : MonoBehaviour
{
    private Dictionary<string, Text> mTexts;
    private Dictionary<string, Image> mImages;

    private Transform grid;

    public ScrollRect scroll;

    private GameObject jobList;

    private CanvasGroup group;

    private void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);
        grid = transform.Find("Grid");
        scroll = mImages["Bg"].transform.Find("Scroll View").GetComponent<ScrollRect>();
        // Lists are placed under the scroll view's content. This replaces the value found for
        // "Grid" just above.
        grid = scroll.transform.Find("Viewport/Content");

        group = GetComponent<CanvasGroup>();

        jobList = Resources.Load("UI/job_map/List_Job") as GameObject;

        EventTriggerListener.Get(mImages["Close"].gameObject).onClick = delegate (GameObject go)
        {
            Destroy(gameObject);
        };
        InitList();
        StartCoroutine(Show());
    }

    void InitList()
    {
        foreach (KeyValuePair<int, List<JobInfo>> pair in JobManager.Instance.JobDictionary)
        {
            GameObject obj = Instantiate(jobList, grid);
            List_Job job = obj.GetComponent<List_Job>();
            // The dictionary key is passed on as the end_type id that List_Job uses for its title.
            job.Init(pair.Value, pair.Key);
        }
    }

    IEnumerator Show()
    {
        // Waits one frame after Awake before the panel becomes visible. Its starting alpha comes
        // from the prefab.
        yield return 1;
        group.alpha = 1f;
    }
}
