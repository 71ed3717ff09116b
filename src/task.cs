/*
 * Represents one task, both as a plain data object built from the task XML table and as a UI row
 * that shows progress and claims the reward. A value_type of 0 means the skill whose id is
 * value_para must be learned, while 1 to 9 compare a player stat read by aimvalue_type against
 * value_para. create_data binds a row to the held entry in task_manager's TaskDictionary, and
 * updatavalue refreshes it on each UI message. complete_task plays the effect and grants the
 * reward, and islose applies the lose effect once the deadline round is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine;

public class task : MonoBehaviour
{
    public int id;
    public string name;
    public string desc;
    public int type;
    public int value_type;
    public int value_para;
    public int skill_Id;
    public int duration;
    public int lose_effect;
    public int reward_effect;
    public int open_effect;
    string paraName;
    public float aim_value;
    public int overweek;

    public string valuetype_string;
    public GameObject EffectGameObject;



    Button button;
    Text buttonText;

    /// <summary>
    /// The constructor only reads data, so a task built this way has no button. A nonzero duration
    /// becomes the deadline round in overweek.
    /// </summary>
    public task(int task_id)
    {
        InitData(task_id);
        if (duration != 0)
        {
            overweek = duration;
        }
    }
    public bool isComplete
    {
        // False whenever Awake has not found the button, as for the data objects held in
        // TaskDictionary.
        get { return button ? button.interactable : false; }
    }
    void Awake()
    {
        // Every later method that writes progress text depends on the button and label found here.
        button = transform.Find("Button").GetComponent<Button>();
        buttonText = transform.Find("Button/Text").GetComponent<Text>();
    }

    void InitData(int task_id)
    {
        id = task_id;

        XmlData data = ReadXml.GetData("task", task_id);
        name = data.GetString("name");

        desc = data.GetString("desc");
        type = data.GetInt("type");
        value_type = data.GetInt("value_type");
        // value_para is a skill id when value_type is 0 and a target stat value otherwise.
        value_para = data.GetInt("value_para");
        skill_Id = data.GetInt("skill_Id");
        duration = data.GetInt("duration");
        lose_effect = data.GetInt("lose_effect");
        reward_effect = data.GetInt("reward_effect");
        open_effect = data.GetInt("open_effect");//打开任务时特效



    }

    public void create_data(int task_id)
    {
        InitData(task_id);
        gameObject.name = task_id.ToString();



        //初始化需要完成的信息
        aimvalue_type();
        if (duration!=0)
        {
            // The row copies the deadline from the held entry, so the id must already be in
            // TaskDictionary.
            overweek = task_manager.InstancManager.TaskDictionary[id].overweek;
        }
        


        gameObject.transform.Find("name").GetComponent<Text>().text = name;
        gameObject.transform.Find("desc").GetComponent<Text>().text = desc;
        // Shows rounds left: deadline 10 at round 7 reads 3 followed by the round label.
        gameObject.transform.Find("time/Text").GetComponent<Text>().text = ((overweek) - player_data.Instance.Round_current).ToString() + ReadXml.GetString("Round");

        if (value_type == 0)
        {
            buttonText.text = valuetype_string + paraName;
            // Task 1006 shows a fixed label in place of the skill name.
            if (id == 1006)
            {
                buttonText.text = ReadXml.GetString("Task_EndExam");
            }
        }
        if (value_type != 0)
        {
            buttonText.text = valuetype_string + aim_value.ToString() + "/" + value_para.ToString();

        }

        refresh();

    }





    public void updatavalue(keyValueUpdate keyValue)
    {
        // Called for each row on every refresh_ui_data message. The final refresh is the one whose
        // result stays, and it uses the stat just reread by aimvalue_type.
        refresh();

        aimvalue_type();
        if (value_type == 0)
        {
            buttonText.text = valuetype_string + paraName;
            if (id == 1006)
            {
                buttonText.text = ReadXml.GetString("Task_EndExam");
            }

        }
        if (value_type != 0)
        {
            buttonText.text = valuetype_string + aim_value.ToString() + "/" + value_para.ToString();

        }
        transform.Find("time/Text").GetComponent<Text>().text = ((overweek) - player_data.Instance.Round_current).ToString() + ReadXml.GetString("Round");
        refresh();
    }




    /// <summary>
    /// 任务需要完成指标类型转换
    /// </summary>
    public void aimvalue_type()
    {
        // Reads the current stat for value_type along with its label. A value_type outside 0 to 9
        // leaves both as they were.
        switch (value_type)
        {
            case 0:
                valuetype_string = ReadXml.GetString("Task_NeedLearn");
                aim_value = 0;
                break;
            case 1:
                aim_value = player_data.Instance.Potentiality;
                valuetype_string = ReadXml.GetString("Potentiality");
                break;
            case 2:
                aim_value = player_data.Instance.Pressure;
                valuetype_string = ReadXml.GetString("Pressure");
                break;
            case 3:
                aim_value = player_data.Instance.Iq;
                valuetype_string = ReadXml.GetString("IQ");
                break;
            case 4:
                aim_value = player_data.Instance.Eq;
                valuetype_string = ReadXml.GetString("EQ");
                break;
            case 5:
                aim_value = player_data.Instance.Imagination;
                valuetype_string = ReadXml.GetString("Imagination");
                break;
            case 6:
                aim_value = player_data.Instance.Memory;
                valuetype_string = ReadXml.GetString("Memory");
                break;
            case 7:
                aim_value = player_data.Instance.Stamination;
                valuetype_string = ReadXml.GetString("Stamination");
                break;
            case 8:
                aim_value = player_data.Instance.Charm;
                valuetype_string = ReadXml.GetString("Charm");
                break;
            case 9:
                aim_value = player_data.Instance.Confidence;
                valuetype_string = ReadXml.GetString("Confidence");
                break;
            default:
                break;
        }
        // The full-width colon is appended after the switch, on every call.
        valuetype_string += "：";
    }


    /// <summary>
    /// 自己判断符合完成条件
    /// </summary>
    void SetComplete()
    {
        // A clickable button is what isComplete reports, and ShowCue(true) lights the task badge.
        button.interactable = true;
        buttonText.text = ReadXml.GetString("Complete");
        task_manager.InstancManager.ShowCue(true);
    }




    /// <summary>
    /// 自己判断完成
    /// </summary>
    public void refresh()
    {
        // This first block only sets whether the button can be clicked; the text is written
        // afterwards.
        if (value_type == 0)
        {
            if (!skill_manager.InstanceManager.LearnedDictionary.ContainsKey(value_para))
            {
                button.interactable = false;
            }
            else
            {
                SetComplete();
            }
        }
        else if (aim_value >= value_para)
        {

            SetComplete();

        }
        else { button.interactable = false; }
        if (value_type == 0)
        {
            // Looks up the skill's name in the skill table, so the label reads the need-learn text
            // followed by that name.
            buttonText.text = valuetype_string + ReadXml.GetData("skill", value_para).GetString("name");
            if (id == 1006)
            {
                buttonText.text = ReadXml.GetString("Task_EndExam");

            }
            // When the skill is learned, SetComplete runs twice in one refresh, and each call
            // forces the cue on.
            if (skill_manager.InstanceManager.LearnedDictionary.ContainsKey(value_para))
            {
                SetComplete();
            }
        }

        if (value_type != 0)
        {
            buttonText.text = valuetype_string + aim_value.ToString() + "/" + value_para.ToString();
            // The progress text above replaces Complete, so a reached goal sets it again.
            if (aim_value >= value_para)
            {
                SetComplete();
            }

        }
    }





    /// <summary>
    /// Button callback. It checks the condition again before granting the reward. showcount and
    /// ShowCue(false) run either way, unless the task was already claimed.
    /// </summary>
    public void complete_task()
    {
        //按钮回调处理
        // A claimed task has left TaskDictionary; its row lingers for the effect only.
        if (!task_manager.InstancManager.TaskDictionary.ContainsKey(id))
        {
            return;
        }
        if (value_type == 0)
        {
            if (skill_manager.InstanceManager.LearnedDictionary.ContainsKey(value_para))
            {
                //任务完成特效
                StartCoroutine("effectEnumerator");
                // StartCoroutine has already run effectEnumerator to its first yield, removing the
                // id from TaskDictionary. A second click within the 1.27 seconds therefore returns
                // at the guard above.
                tips_property_manager.instance.show_complete_task2(this);


            }

        }
        else if (aim_value >= value_para)
        {
            StartCoroutine("effectEnumerator");
            tips_property_manager.instance.show_complete_task2(this);

        }

        // When a reward was granted, these run after the removal, so the badge and cue see the
        // task as gone.
        task_manager.InstancManager.showcount();
        task_manager.InstancManager.ShowCue(false);
    }

    /// <summary>
    /// Parents the effect four levels up so it is not a child of the row. It then removes the task
    /// and destroys both the row and the effect after 1.27 seconds, the same span the coroutine
    /// waits.
    /// </summary>
    IEnumerator effectEnumerator()
    {
        //任务完成特效


        var efffectGameObject = Object.Instantiate(EffectGameObject, gameObject.transform.position, Quaternion.identity, transform.parent.parent.parent.parent);
        efffectGameObject.SetActive(false);
        // Toggling inactive then active runs the effect's disable and enable callbacks before the
        // animation is set.
        efffectGameObject.SetActive(true);
        audio_manager.InstanceAudioManager.PlayAudio("task_complete");
        efffectGameObject.GetComponent<RectTransform>().position = gameObject.GetComponent<RectTransform>().position;
        efffectGameObject.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "play", false);
        emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Task_Complete") + name);

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.TaskComplete + id);

        // The reward effect is applied before the id leaves TaskDictionary.
        effect_data.Instance.Effect(reward_effect, false, null);
        task_manager.InstancManager.TaskDictionary.Remove(id);
        print(Time.realtimeSinceStartup);
        Destroy(gameObject, 1.27f);
        Destroy(efffectGameObject.gameObject, 1.27f);
        yield return new WaitForSeconds(1.27f);
        print(Time.realtimeSinceStartup);

    }

    public void islose()
    {
        // A duration of 0 means no deadline. Otherwise the task fails from the deadline round on,
        // so a deadline of 10 fails at round 10.
        if (player_data.Instance.Round_current >= overweek && duration != 0)
        {
            effect_data.Instance.Effect(lose_effect, false, null);
            print("task is lose :" + name);

            // remove_task also drops the row when the list is shown and updates the count badge.
            task_manager.InstancManager.remove_task(id);

        }

    }

    void OnDisable()
    {

    }
    void OnEnable()
    {

    }
    void OnDestroy()
    {
        // Keeps TaskGameObject to live rows, since refreshui and ShowCue call GetComponent on each
        // entry.
        task_manager.InstancManager.TaskGameObject.Remove(this.gameObject);
    }



}
