/*
 * Drives the start of each round from the week_data table. week_start resets per-round counters,
 * unlocks the row's skill, runs action_week_start, opens or fails tasks, expires tasks and tricks,
 * and then calls system_open and last_round. action_week_start adds the row's action buttons,
 * resets the lottery flag, rolls the round's mood and chains the opening chats. Start calls
 * action_week_start with Round_current as the id, so loading the scene rebuilds the current
 * round's buttons without rerunning the resets in week_start. system_open unlocks each UI system
 * once the round reaches that system's threshold in player_data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class week_player : MonoBehaviour {
    #region 单例模式
    public static week_player instance;
    #endregion

    #region  开始 结束 效果
    public  int open_activity;
    public int close_activity;
    #endregion

    #region  任务
    public int task_open;
    public int task_close;
    #endregion
    public int skill_open;
    public int action_open;
    public int action_para;
    /// <summary>
    /// refresh_mood leaves the mood unchanged up to and including this round. naodong_list also
    /// compares against this value before starting its chat.
    /// </summary>
    public static int mood_start_round = 23;
    public void week_start(int id)
    {
        Debug.Log(Time.timeSinceLevelLoad);
        player_data.Instance.week_data_add();
        // Both per-round allowances are set back to 2 at every round start rather than added to.
        player_data.Instance.PotentialTime = 2;
        player_data.Instance.snacksTime = 2;
        player_data.Instance.change_school();
        storyevent_manager.InstanceManager.is_OnEvent();
        girlmanager.InstanceGirlmanager.alertness = 0;
        BoysManager.Instance.alertness = 0;

        // Face rewards load only from facereward_open_round onward, matching the threshold
        // system_open uses to show their button.
        if (player_data.Instance.Round_current >= player_data.facereward_open_round)
        {
            facereward_manager.InstanceFacerewardManager.loadreward();
        }
        XmlData week_data_xml = ReadXml.GetData("week_data", id);
        int skill_open = week_data_xml.GetInt("skill_open");
        int task_open = week_data_xml.GetInt("task_open");
        int task_close = week_data_xml.GetInt("task_close");
        int event_groupid = week_data_xml.GetInt("event_groupid");
        //开启技能
        if (skill_open != 0)
        {
            skill_manager.InstanceManager.unlock_skill(skill_open, true);
        }
        // Runs after the skill unlock and before the task columns, so the row's action buttons and
        // mood exist before tasks change.
        action_week_start(id);
        //开启任务
        if (task_open != 0)
        {
            
            task_manager.InstancManager.add_task(task_open,true);
            // The task item list is rebuilt right after the add so it shows the new task.
            task_manager.InstancManager.ItemlistGameObject.GetComponent<item_manager_task>().init_itemlist();
            
        }
        //关闭任务([返回任务Id,并且关闭所有任务的自动添加)
        if (task_close != 0)
        {
            if (task_manager.InstancManager.TaskDictionary.ContainsKey(task_close))
            {
                // The lose_effect is applied through effect_data before the task is removed, and
                // only if the task is currently held. A task_close id that is not held is ignored.
                effect_data.Instance.Effect(new task(task_close).lose_effect);
                task_manager.InstancManager.remove_task(task_close);
                print("任务失败");
                
            }
        }
        // Tasks past their deadline fail and tricks past their last round are dropped.
        task_manager.InstancManager.isclose();
        trick_manager.InstanceManager.trick_delete();
        if (event_groupid != 0)
        {
            // A non-zero event_groupid draws one random task from that group after expired tasks
            // are cleared.
            task_manager.InstancManager.add_random_task(event_groupid);
        }
       

        //打开系统
        system_open();
        //最后一回合结束事件
        last_round();
    }
    #region 最后阶段
    public void last_round()
    {
        // Only the end round changes the plan button. Because last_round also runs inside
        // action_week_start, it runs twice during week_start.
        if (player_data.Instance.Round_current == player_data.end_round)
        {
            //开启按钮
            Text text_show = transform.Find("plan_button").Find("Text").GetComponent<Text>();
            text_show.gameObject.SetActive(true);
            text_show.resizeTextForBestFit = true;
            text_show.text = ReadXml.GetString("GoGaokao");
            transform.Find("plan_button").GetComponent<Button>().transition = Button.Transition.None;
            text_show.gameObject.transform.parent.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main_ui/button/button_trickmap");
            //添加逻辑
            transform.Find("plan_button").GetComponent<Button>().onClick.RemoveAllListeners();
            transform.Find("plan_button").GetComponent<Button>().onClick.AddListener(() => {
                
                ending_manager.IsntanceEndingManager.makeending();
            });


        }
    }
    #endregion
    #region
    public void system_open()
    {
        // Each threshold check reopens its systems on every later round too, so opensystem is
        // called again each round for systems that are already open.
        if (player_data.Instance.Round_current >= player_data.skill_open_round)
        {
            open_system.InstanceOpenSystem.opensystem(open_system.InstanceOpenSystem.skillbutton);
        }
        if (player_data.Instance.Round_current >= player_data.pressure_open_round)
        {
            print("fasdfasdasfd");
            open_system.InstanceOpenSystem.opensystem(open_system.InstanceOpenSystem.ParentdreamGameObject);
            open_system.InstanceOpenSystem.opensystem(open_system.InstanceOpenSystem.PressureGameObject);
            // Pressure and Parentdream start at 50 only in the exact round they unlock. Later
            // rounds keep their running values.
            if (player_data.Instance.Round_current == player_data.pressure_open_round)
            {
                player_data.Instance.Pressure = 50;
                player_data.Instance.Parentdream = 50;
            }

        }

        #region
        // Non-short-circuit & evaluates all three operands. The guide appears only in the first
        // generation, in the pressure unlock round, and only while it has not been shown.
        if (player_data.Instance.Generations == 1 & player_data.Instance.Round_current == player_data.pressure_open_round & !guide_manager.InstanceGuideManager.is_guide_playerinfo)
        {
            guide_manager.InstanceGuideManager.playerinfo_direct();
        }
        #endregion
        if (player_data.Instance.Round_current >= player_data.facereward_open_round)
        {
            open_system.InstanceOpenSystem.opensystem(open_system.InstanceOpenSystem.FacerewardGameObject);

        }
        if (player_data.Instance.Round_current >= player_data.shop_open_round)
        {
            open_system.InstanceOpenSystem.opensystem(open_system.InstanceOpenSystem.MoneyGameObject);
            open_system.InstanceOpenSystem.opensystem(open_system.InstanceOpenSystem.ShopGameObject);
            // Pocket money is granted once, in the shop unlock round. The amount comes from the
            // ending row whose job_id matches father_job and is added to both Round_money and
            // Money.
            if (player_data.Instance.Round_current == player_data.shop_open_round)
            {
                //数据列表
                var ending_id = ReadXml.GetID("ending", "job_id", player_data.Instance.father_job.ToString());
                //找出行
                var pocket_money = ReadXml.GetData("ending", ending_id).GetInt("pocket_money");
                //改变行数据key 属性
                player_data.Instance.Round_money += pocket_money;
                player_data.Instance.Money += pocket_money;
                MessageCenter.sendMessage("refresh_ui_data");
            }
        }
        if (player_data.Instance.Round_current >= player_data.girl_open_round)
        {
            open_system.InstanceOpenSystem.opensystem(open_system.InstanceOpenSystem.GirlGameObject);
        }
        
    }
    #endregion
    public void action_week_start(int id)
    {
        XmlData week_data_xml = ReadXml.GetData("week_data", id);
        int action_open = week_data_xml.GetInt("action_open");
        int action_para = week_data_xml.GetInt("action_para");
        // Codes 1 to 9 each add one kind of action button. Any other value, including 0, adds
        // none, and only code 1 also records action_para in FacefightList.
        switch (action_open)
        {
            case 1:
                action_manager.Instance.add_button_facefight(action_para);
                action_manager.Instance.FacefightList.Add(action_para);
                break;
            case 2:
                action_manager.Instance.add_button_message(action_para);
                break;
            case 3:
                action_manager.Instance.add_button_name();
                break;
            case 4:
                action_manager.Instance.add_button_flower(action_para); 
                break;
            case 5:
                action_manager.Instance.add_button_score(action_para);
                break;
            case 6:
                action_manager.Instance.add_button_starshow(action_para);
                break;
            case 7:
                action_manager.Instance.add_button_question(action_para);
                break;
            case 8:
                action_manager.Instance.add_button_career();  
                break;
            case 9:
                action_manager.Instance.add_button_fathertask();
                break;
        }

        if (week_data_xml.GetInt("composition") != 0)
        {
           // The column is checked with GetInt but parsed again from its string with int.Parse,
           // which throws if that text is not a plain integer.
           action_manager.Instance.add_button_Composition(int.Parse(week_data_xml.GetString("composition")));
        }

        comedy_manager.instanceManager.week_end();
        if (week_data_xml.GetInt("candidate") != 0)
        {
            action_manager.Instance.add_button_candidate();
        }
        if (week_data_xml.GetInt("redPacket") != 0)
        {
            action_manager.Instance.AddButttonRedPacket();
        }
        if (week_data_xml.GetInt("lottery") != 0)
        {
            player_data.Instance.lotteryCount++;
        }
        // Reset every round, whether or not the row grants a lottery. lotteryCount, by contrast,
        // only grows.
        player_data.Instance.lotteryBought = false;

        refresh_mood();
        last_round();

        // The father or the mother record decides both the chat id and the speaker name, so the
        // two always match.
        int chatId = record_manager.InstanceManagerRecord.IsFather() ? 32001 : 33001;
        string chatName = record_manager.InstanceManagerRecord.IsFather() ? record_manager.InstanceManagerRecord.CurrentRecord.father_name : record_manager.InstanceManagerRecord.CurrentRecord.mother_name;
        // From the second generation on, round 1 plays chat 59001 first. The parent chat starts
        // from its completion callback, so it cannot overlap it.
        if (player_data.Instance.Generations >= 2 && player_data.Instance.Round_current == 1)
        {
            chat_manager.InstanceChatManager.start_chat(59001, 0, 0, () =>
            {
                chat_manager.InstanceChatManager.start_chat(chatId, 0, 0, null, null, null, chatName);
            });
        }
    }
    /// <summary>
    /// 回合情绪随机
    /// </summary>
    public void refresh_mood()
    {
        if (player_data.Instance.Round_current <= mood_start_round)
        {
            return;
        }
        // Normal is always a candidate, and each matching status pair adds one more mood. Statuses
        // 15 or 16 add normal a second time, so the list can hold duplicates.
        List<player_data.mood> moodTempList = new List<player_data.mood>();
        moodTempList.Add(player_data.mood.normal);
        if (player_data.Instance.status.Contains(1) || player_data.Instance.status.Contains(5))
        {
            moodTempList.Add(player_data.mood.angry);
        }
        if (player_data.Instance.status.Contains(2) || player_data.Instance.status.Contains(7))
        {
            moodTempList.Add(player_data.mood.care);

        }
        if (player_data.Instance.status.Contains(3) || player_data.Instance.status.Contains(9))
        {
            moodTempList.Add(player_data.mood.Sad);
        }
        if (player_data.Instance.status.Contains(4) || player_data.Instance.status.Contains(11))
        {
            moodTempList.Add(player_data.mood.disappoint);
        }
        if (player_data.Instance.status.Contains(6) || player_data.Instance.status.Contains(13))
        {
            moodTempList.Add(player_data.mood.calm);
        }
        if (player_data.Instance.status.Contains(8) || player_data.Instance.status.Contains(12))
        {
            moodTempList.Add(player_data.mood.Joy);
        }
        if (player_data.Instance.status.Contains(15) || player_data.Instance.status.Contains(16))
        {
            moodTempList.Add(player_data.mood.normal);
        }
        if (player_data.Instance.status.Contains(10))
        {
            moodTempList.Add(player_data.mood.yearn);
        }
        if (player_data.Instance.status.Contains(14))
        {
            moodTempList.Add(player_data.mood.excited);
        }
        if (player_data.Instance.status.Contains(17))
        {
            moodTempList.Add(player_data.mood.passion);
        }
        if (player_data.Instance.status.Contains(18))
        {
            moodTempList.Add(player_data.mood.fear);
        }
        // & binds tighter than ||, so this tests three round and stamina pairs. For example, round
        // 30 with Stamination 150 fails the first pair (150 is not under 100) but passes the
        // second (30 >= 30 and 150 < 2000), so ill is added.
        if (player_data.Instance.Round_current >= 20 & player_data.Instance.Stamination < 100f || player_data.Instance.Round_current >= 30 & player_data.Instance.Stamination < 2000f || player_data.Instance.Round_current >= 40 & player_data.Instance.Stamination < 3000f)
        {
            moodTempList.Add(player_data.mood.ill);
        }

        // Loving becomes a candidate when any value in GirlsDictionary is above 40.
        if (girlmanager.InstanceGirlmanager.GirlsDictionary.Values.Max() > 40)
        {
            moodTempList.Add(player_data.mood.loving);
        }

        // The round's mood is drawn from the candidate list built above.
        player_data.Instance.CurrentMood = syvenex_lib.randomId_inList(moodTempList);
        print("本回合情绪："+player_data.Instance.CurrentMood);
    }
    #region  info面板
    /// <summary>
    /// //回合情绪随机条件及返回
    /// </summary>
    /// <param name="statusId">人物状态</param>
    /// <returns></returns>
    public player_data.mood add_moodsByStatus(int statusId)
    {
        // Reads the mood column of the status row. The result is excited when that value is 1 and
        // normal for any other value.
        var moodtemp= ReadXml.GetData("status",statusId).GetInt("mood");
        player_data.mood tempResult= player_data.mood.normal;
        if (moodtemp != 0)
        {
            switch (moodtemp)
            {
                case 0:
                    tempResult= player_data.mood.disappoint;
                    break;
                case 1:
                    tempResult= player_data.mood.excited;
                    break;
                default:
                    break;
            }
        }
        return tempResult;
    }
    #endregion

    // Use this for initialization
    void Start () {
        instance = this;
        // instance is set before the call so that code reached from action_week_start can already
        // use it. Only action_week_start reruns here, not the per-round resets in week_start.
        instance.action_week_start(player_data.Instance.Round_current);
        if (!record_manager.InstanceManagerRecord.IsBoy())
        {
            // Boy events are created only when the current record is not a boy.
            BoysManager.Instance.CreateEvent();
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
