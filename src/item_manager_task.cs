/*
 * Keeps a task list panel in step with task_manager's TaskDictionary by destroying every row and
 * instantiating one row per task key. The rebuild runs when the panel is enabled, on a refresh
 * message, or after the delay in setfreshcd. The static InstancManager is repointed to the most
 * recently enabled panel, so other code reaches the live list through it. Each new row is also
 * appended to task_manager's TaskGameObject list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class item_manager_task : MonoBehaviour
{
    private static item_manager_task instancManager;
    public int open_dic;
    public GameObject task_item;
    public GameObject text_notask_item;
    public GameObject text_notask;

    public bool is_freshcd = false; //判断是否是为了刷新列表CD

    public static item_manager_task InstancManager
    {
        get
        {

            if (instancManager == null) { instancManager = new item_manager_task(); }
            return instancManager;
        }
        set
        {
            instancManager = value;
        }
    }

    public void create_item(int task_Id)   //创建条目
    {
        GameObject item = GameObject.Instantiate(task_item, this.transform);
        item.GetComponent<task>().create_data(task_Id);
        // Scale is forced to one after the row's data has been filled in.
        item.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        task_manager.InstancManager.TaskGameObject.Add(item);   //添加到任务的条目表里
    }
    public void remove_item(int id)
    {
        // Finds the direct child whose name is the string form of the id.
        GameObject.Destroy(this.transform.Find(id.ToString()).gameObject);
    }

    public void init_itemlist()
    {

        // The list is only rebuilt while this panel is active.
        if (this.gameObject.activeSelf)
        {
            // Enumerating a Transform yields its direct children. Each one is destroyed, and in
            // Unity that takes effect at the end of the frame.
            foreach (Transform obj in this.GetComponentInChildren<Transform>())
            {
                if (obj.gameObject != this.gameObject)
                {
                    GameObject.Destroy(obj.gameObject);
                }
            }

            //创建任务条目
            if (task_manager.InstancManager.TaskDictionary != null && task_manager.InstancManager.TaskDictionary.Count > 0)
            {
                foreach (var item in task_manager.InstancManager.TaskDictionary)
                {
                    create_item(item.Key);
                }
            }
        }
    }
    IEnumerator setfreshcd(float time)
    {
        // is_freshcd stays true for the whole wait of time seconds and is cleared only after the
        // rebuild.
        this.is_freshcd = true;
        for (int i = 0; i < 1; i++)
        {
            yield return new WaitForSeconds(time);
        }
        init_itemlist();
        this.is_freshcd = false;
    }
    private void OnDisable()
    {
    }
    void refreshui(keyValueUpdate kv)
    {
        init_itemlist();
    }
    private void OnEnable()
    {
        InstancManager = this;

        // The background image three parents up is reloaded from Resources each time the panel is
        // enabled.
        transform.parent.parent.parent.Find("Panel_mainplay_bg").GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/panel/Panel_mainplay_bg", typeof(Sprite)) as Sprite;

        init_itemlist();


    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
