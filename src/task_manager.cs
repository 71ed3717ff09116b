/*
 * Keeps the player's current tasks and the task panel's badges. TaskDictionary holds data-only
 * task objects keyed by id, built lazily from the saved record's TaskList. add_task, remove_task
 * and expiry through isclose change it, and each change updates the count badge through showcount.
 * TaskGameObject lists the shown rows, which refreshui updates on every refresh_ui_data message
 * and ShowCue checks before hiding the cue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class task_manager : MonoBehaviour
{
    static task_manager instancManager;
    public GameObject itemobj;
    GameObject itemlistGameObject;
    public float cd_init_time;
    public List<GameObject> TaskGameObject = new List<GameObject>();
    public task_manager()
    {

    }
    public static task_manager InstancManager
    {
        get
        {
            if (instancManager == null)
            {
                instancManager = new task_manager();
            }
            return instancManager;
        }

        set
        {
            instancManager = value;
        }
    }
    SerializableDictionary<int, task> taskDictionary;
    /// <summary>
    /// 这个不是IDlist 是完整信息 包括ID
    /// </summary>
    public SerializableDictionary<int, task> TaskDictionary
    {
        get
        {
            // Built once on first read. Each saved id becomes a task read from XML, with a nonzero
            // duration copied into overweek.
            if (taskDictionary == null)
            {
                if (record_manager.InstanceManagerRecord.CurrentRecord.TaskList.Count != 0)
                {
                    taskDictionary = new SerializableDictionary<int, task>();
                    foreach (var item in record_manager.InstanceManagerRecord.CurrentRecord.TaskList)
                    {
                        taskDictionary.Add(item, new task(item));
                    }
                }
                else
                {
                    taskDictionary = new SerializableDictionary<int, task>();
                }

            }
            return taskDictionary;
        }

        set
        {
            // Replacing the whole dictionary also refreshes the count badge.
            taskDictionary = value;
            showcount();

        }
    }
    public GameObject ItemlistGameObject
    {
        get
        {
            // Found once and cached. add_task uses its active state to tell whether the list is
            // shown.
            if (itemlistGameObject == null)
            {
                itemlistGameObject = transform.Find("mask/task/list_task").gameObject;
            }
            return itemlistGameObject;
        }

        set
        {
            itemlistGameObject = value;
        }
    }
    public int open_dic;

    /// <summary>
    /// 增加任务
    /// </summary>
    /// <param name="id"></param>
    public void add_task(int id, bool is_show_taskopenlist = true)
    {
        // The task is built, reading its XML row, before the duplicate check. A duplicate id is
        // then ignored with no effects or badge changes.
        task Task = new task(id);
        if (TaskDictionary.ContainsKey(id))
        {
            return;
        }
        TaskDictionary.Add(id, Task);

        //ui 显示
        //task open effect
        effect_data.Instance.Effect(Task.open_effect);

        if (is_show_taskopenlist)
        {
            // Unless the caller opts out, the id is queued in the life process open list.
            lifeprocess_manager.InstanceLifeprocessManager.Task_open_list.Add(id);
        }



        // With the list shown, the row is created and the cue rechecked. With it hidden, the cue
        // is forced on so the new task is noticed.
        if (ItemlistGameObject.activeSelf)
        {
            item_manager_task.InstancManager.create_item(id);
            ShowCue();
        }
        if (!ItemlistGameObject.activeSelf)
        {
            print("add task new");
            ShowCue(true);

        }
        showcount();
    }


    /// <summary>
    /// 删除任务
    /// </summary>
    /// <param name="id"></param>
    public void remove_task(int id)
    {

        // An unknown id only prints a message, but the count badge is still updated.
        if (TaskDictionary.ContainsKey(id))
        {
            TaskDictionary.Remove(id);

            //ui
            if (transform.Find("mask/task/list_task").gameObject.activeSelf)
            {

                item_manager_task.InstancManager.remove_item(id);
            }
        }
        else
        {
            print("移除时，发现本身没有这个renwu：" + id);
        }
        showcount();

    }

    void refreshui(keyValueUpdate kv)
    {

        foreach (GameObject item in TaskGameObject)
        {
            // Each row rereads its stat and redraws its progress.
            item.GetComponent<task>().updatavalue(kv);

        }
    }


    /// <summary>
    /// true forces the cue on. false hides it only when no shown row of a task still held reports
    /// isComplete.
    /// </summary>
    public void ShowCue(bool isTrue = false)
    {

        if (isTrue)
        {
            itemobj.SetActive(true);

        }
        else
        {
            // Any held task whose row reports complete stops the loop and leaves the cue on.
            foreach (GameObject item in TaskGameObject)
            {
                task shown = item.GetComponent<task>();
                if (TaskDictionary.ContainsKey(shown.id) && shown.isComplete)
                    return;


            }
            itemobj.SetActive(false);
        }


    }


    public void showcount()
    {
        var countGameObject = transform.Find("Toggle_task").gameObject.transform.Find("count").gameObject;

        // The count object is only a visible-or-hidden marker; no number is written here.
        if (TaskDictionary.Count > 0)
        {
            countGameObject.SetActive(true);
        }
        else
        {
            countGameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 判断任务是不是过期
    /// </summary>
    public void isclose()
    {
        // Walks a copy, since an expired task removes itself from the dictionary.
        foreach (var item in new List<task>(TaskDictionary.Values))
        {
            item.islose();
        }
    }


    /// <summary>
    /// 根据类型加随机任务
    /// </summary>
    /// <param name="id"></param>
    public void add_random_task(int id = 2)
    {
        // Picks one task of the given type (default 2) that suits the player's sex, or suits both
        // sexes when its sex is 0.
        List<int> random_task_list = new List<int>();
        List<int> random_task_sex_list = new List<int>();
        random_task_list = ReadXml.GetIDList("task", "type", id.ToString());

        foreach (var item in random_task_list)
        {
            int sex = ReadXml.GetData("task", item).GetInt("sex");

            if (sex == 0 || sex == record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
            {
                random_task_sex_list.Add(item);
            }


        }
        if (random_task_sex_list.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so with 3 candidates the index is
            // 0, 1 or 2.
            int index = Random.Range(0, random_task_sex_list.Count);

            // Only one draw is made. If the picked task's duration is below the current round or
            // the task is already held, nothing is added this call.
            if (new task(random_task_sex_list[index]).duration >= player_data.Instance.Round_current && !TaskDictionary.ContainsKey(random_task_sex_list[index]))
            {
                add_task(random_task_sex_list[index]);
                random_task_sex_list.RemoveAt(index);
            }
        }
    }


    void Awake()
    {
        // Registers this instance for InstancManager callers and finds the cue object that ShowCue
        // toggles.
        InstancManager = this;
        cd_init_time = 0;
        itemobj = transform.Find("Toggle_task/cue").gameObject;
        MessageCenter.AddMsgListener("refresh_ui_data", refreshui);
        showcount();

    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", refreshui);

    }
}
