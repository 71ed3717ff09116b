/*
 * Tracks the active activities by id through a static instance set in Start. Adding an activity
 * fires its opening effect and removing one fires its closing effect. Both methods need Start to
 * have run, because the dictionary is created there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class activity_manager_daily : MonoBehaviour
{
    public static activity_manager_daily instance;
    public Dictionary<int, activity> activity_dict;

    void Start()
    {
        instance = this;
        activity_dict = new Dictionary<int, activity>();
    }

    // Update is called once per frame
    void Update()
    {

    }


    public void add_activity(int id)
    {

        // A second add for the same id is ignored, so the opening effect fires only once until the
        // id is removed.
        if (activity_dict.ContainsKey(id))
        {
            return;
        }
        activity_dict.Add(id, activity.create(id));
        effect_data.Instance.Effect(activity.create(id).open_effectid);

    }
    public void remove_activity(int id)
    {

        if (activity_dict.ContainsKey(id))
        {
            activity_dict.Remove(id);
            // The closing effect id is read from a newly created activity for this id, after the
            // entry has been removed.
            effect_data.Instance.Effect(activity.create(id).close_effectid);
        }
        else
        {
            print("移除时，发现本身没有这个活动：" + id);
        }
    }

}
