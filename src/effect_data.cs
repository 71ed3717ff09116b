/*
 * Applies the stat, unlock, mail, mood and money changes listed in one row of the player_effect
 * table to the shared player state, and logs each stat change to the email box. Effect reads the
 * row's columns into a local effect_data and handles each non-zero column in a fixed order.
 * Numeric stats are added and then floored at 0. The method ends by broadcasting "refresh_ui_data"
 * so the UI can redraw. Other code reaches it through the static Instance, which is set only in
 * Start, so calls made before this component starts find Instance null.
 */
using UnityEngine;
using System;

public class effect_data : MonoBehaviour {
    /// <summary>
    /// Set in Start. Callers such as week_player use effect_data.Instance.Effect, which needs this
    /// component to have started first.
    /// </summary>
    public static effect_data Instance;

    #region  邮箱面板
    public GameObject Panelmail;
    #endregion

    #region  属性
    /// <summary>
    /// One field per column of a player_effect row. Effect fills them on a separate local instance,
    /// so these fields on the scene object are not written by Effect, and 0 in any column means
    /// that column changes nothing.
    /// </summary>
    public int Effect_event;
    public int unlock_activity;
    public int close_activity;
    public int exp;
    public int wisdom;
    public int potentiality;
    public int pressure;
    public int parentdream;
    public int IQ;
    public int EQ;
    public int imagination;
    public int memory;
    public int stamination;
    public int charm;
    public int confidence;
    public int cur_mood;
    public int mail_id;
    public int unlock_skill;
    public int unlock_task;
    public int unlock_work;
    public int money;
    #endregion

    #region  应用属性方法
    // 传入属性id 修改相应属性
    public void Effect(int effectId, bool isShowPanel=false, EventTriggerListener.VoidDelegate completeAction=null) {
        // The local instance only holds the row's values. Every change below goes to
        // player_data.Instance and the managers, not to this object.
        effect_data effect_data_this = new effect_data();
        // Every column is read with GetInt, so each field holds a whole number.
        var effect_data_xml = ReadXml.GetData("player_effect",effectId);
        effect_data_this.Effect_event = effect_data_xml.GetInt("event");
        effect_data_this.unlock_activity = effect_data_xml.GetInt("unlock_activity");
        effect_data_this.close_activity = effect_data_xml.GetInt("close_activity");
        effect_data_this.exp = effect_data_xml.GetInt("exp");
        effect_data_this.wisdom = effect_data_xml.GetInt("wisdom");
        effect_data_this.potentiality = effect_data_xml.GetInt("potentiality");
        effect_data_this.pressure = effect_data_xml.GetInt("pressure");
        effect_data_this.parentdream= effect_data_xml.GetInt("parentdream");
        effect_data_this.IQ = effect_data_xml.GetInt("IQ");
        effect_data_this.EQ = effect_data_xml.GetInt("EQ");
        effect_data_this.imagination = effect_data_xml.GetInt("imagination");
        effect_data_this.memory = effect_data_xml.GetInt("memory");
        effect_data_this.stamination = effect_data_xml.GetInt("stamination");
        effect_data_this.charm = effect_data_xml.GetInt("charm");
        effect_data_this.confidence = effect_data_xml.GetInt("confidence");
        effect_data_this.cur_mood = effect_data_xml.GetInt("cur_mood");
        effect_data_this.mail_id = effect_data_xml.GetInt("mail_id");
        effect_data_this.unlock_skill = effect_data_xml.GetInt("unlock_skill");
        effect_data_this.unlock_task = effect_data_xml.GetInt("unlock_task");
        effect_data_this.unlock_work = effect_data_xml.GetInt("unlock_work");
        effect_data_this.money = effect_data_xml.GetInt("money");
        // Each stat block below works the same way: add the delta, floor the result at 0, then log
        // the delta itself. For example, Exp 5 with exp -8 gives -3, which becomes 0, yet the
        // email still reads "-8".
        if (effect_data_this.exp != 0)
        {
            player_data.Instance.Exp += effect_data_this.exp;
            if (player_data.Instance.Exp <= 0)
            {
                player_data.Instance.Exp = 0;
            }
            // The label is looked up by key through ReadXml.GetString. The number shown is the
            // row's delta, not the resulting total.
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Exp") + ":" + effect_data_this.exp.ToString());
        }
        #region  智慧 潜力 压力
        if (effect_data_this.wisdom != 0)
        {
            player_data.Instance.Wisdom += effect_data_this.wisdom;
            if (player_data.Instance.Wisdom <= 0)
            {
                player_data.Instance.Wisdom = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Wisdom") + ":" + effect_data_this.wisdom.ToString());
            if (isShowPanel)
            {
                // Only wisdom and money can raise a reward panel, and this one gets no
                // completeAction.
                UIManager.instance.ShowRewardPanel(ReadXml.GetString("CommonReward"), effect_data_this.wisdom, "wisdom");
            }
        }
        if (effect_data_this.potentiality != 0)
        {
            player_data.Instance.Potentiality += effect_data_this.potentiality;
            if (player_data.Instance.Potentiality <= 0)
            {
                player_data.Instance.Potentiality = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Potentiality")+ ":" + effect_data_this.potentiality.ToString());
        }
        if (effect_data_this.pressure != 0)
        {
            player_data.Instance.Pressure += effect_data_this.pressure;
            if (player_data.Instance.Pressure <= 0)
            {
                player_data.Instance.Pressure = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Pressure") + ":" + effect_data_this.pressure.ToString());
            // Pressure and parentdream also print their delta to the console.
            print( effect_data_this.pressure);
        }
        if (effect_data_this.parentdream != 0)
        {
            player_data.Instance.Parentdream += effect_data_this.parentdream;
            if (player_data.Instance.Parentdream <= 0)
            {
                player_data.Instance.Parentdream = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Parentdream") + ":" + effect_data_this.parentdream.ToString());
            print(effect_data_this.parentdream);

        }
       
        #endregion
       
        #region  智慧系属性

        if (effect_data_this.IQ != 0)
        {
            player_data.Instance.Iq += effect_data_this.IQ;
            if (player_data.Instance.Iq <= 0)
            {
                player_data.Instance.Iq = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("IQ") + ":" + effect_data_this.IQ.ToString());
        }
        if (effect_data_this.EQ != 0)
        {
            player_data.Instance.Eq += effect_data_this.EQ;
            if (player_data.Instance.Eq <= 0)
            {
                player_data.Instance.Eq = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("EQ") + ":" + effect_data_this.EQ.ToString());
        }
        if (effect_data_this.imagination != 0)
        {
            player_data.Instance.Imagination += effect_data_this.imagination;
            if (player_data.Instance.Imagination <= 0)
            {
                player_data.Instance.Imagination = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Imagination") + ":" + effect_data_this.imagination.ToString());
        }
        if (effect_data_this.memory != 0)
        {
            player_data.Instance.Memory += effect_data_this.memory;
            if (player_data.Instance.Memory <= 0)
            {
                player_data.Instance.Memory = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Memory") + ":" + effect_data_this.memory.ToString());
        }
        #endregion        
        #region  潜力系属性
        if (effect_data_this.stamination != 0)
        {
            player_data.Instance.Stamination += effect_data_this.stamination;
            if (player_data.Instance.Stamination <= 0)
            {
                player_data.Instance.Stamination = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Stamination") + ":" + effect_data_this.stamination.ToString());
        }
        if (effect_data_this.charm != 0)
        {
            player_data.Instance.Charm += effect_data_this.charm;
            if (player_data.Instance.Charm <= 0)
            {
                player_data.Instance.Charm = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Charm") + ":" + effect_data_this.charm.ToString());
        }
        if (effect_data_this.confidence != 0)
        {
            player_data.Instance.Confidence += effect_data_this.confidence;
            if (player_data.Instance.Confidence <= 0)
            {
                player_data.Instance.Confidence = 0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Confidence") + ":" + effect_data_this.confidence.ToString());
        }
        #endregion
        #region  解锁技能 任务
        if (effect_data_this.unlock_skill != 0)
        {
            // The second argument true is passed to unlock_skill here, and task unlocking passes
            // true to add_task in the same way.
            skill_manager.InstanceManager.unlock_skill(effect_data_this.unlock_skill, true);
        }
        if (effect_data_this.unlock_task != 0)
        {
            task_manager.InstancManager.add_task(effect_data_this.unlock_task, true);
        }
        if (effect_data_this.unlock_work != 0)
        {
            // The Contains check keeps MyworkInts free of duplicates. An id already there triggers
            // neither an add nor a tip.
            if(!workmanager.InstanceWorkmanager.MyworkInts.Contains (effect_data_this.unlock_work)){
                workmanager.InstanceWorkmanager.MyworkInts.Add(effect_data_this.unlock_work);
                // Before work_open_round the work is still added, just without a tip.
                if (player_data.Instance.Round_current>=player_data.work_open_round)
                {
                    // The tip text is the "NewWork" label followed by the name column of the work
                    // row with that id.
                    TipsManager.instance.AddTips(ReadXml.GetString("NewWork")+ReadXml.GetData("work",effect_data_this.unlock_work).GetString("name"), 1);
                }
                
            }
            
        }
        #endregion

        #region  活动 邮件 心情
        // Activities open and close by id, a mail goes on the mail stack, and a mood value sets the
        // mood of that number; 0 means none, since mood 0 is normal.
        if (effect_data_this.unlock_activity != 0)
        {
            activity_manager_daily.instance.add_activity(effect_data_this.unlock_activity);
        }
        if (effect_data_this.close_activity != 0)
        {
            activity_manager_daily.instance.remove_activity(effect_data_this.close_activity);
        }
        if (effect_data_this.mail_id != 0)
        {
            mail_manager.InstanceManager.add_mail(effect_data_this.mail_id);
        }
        if (effect_data_this.cur_mood != 0)
        {
            player_data.Instance.CurrentMood = (player_data.mood)effect_data_this.cur_mood;
        }
        #endregion

        #region  金钱
        if(effect_data_this.money!=0)
        {
            player_data.Instance.Money += effect_data_this.money;
            if(player_data.Instance.Money<=0)
            {
                player_data.Instance.Money =0;
            }
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("PocketMoney") + ":" + effect_data_this.money.ToString());
            if (isShowPanel)
            {
                // This is the only place completeAction is passed on, so a caller waiting on it
                // depends on money being non-zero and isShowPanel being true.
                UIManager.instance.ShowRewardPanel(ReadXml.GetString("CommonReward"), effect_data_this.money, "money",completeAction);
            }

        }
        #endregion


        // Only a positive event value sets importSchool, and Effect never clears it.
        if (effect_data_this.Effect_event > 0)
        {
            player_data.Instance.importSchool = true;
        }
        // Sent on every call, even when the row changed nothing.
        MessageCenter.sendMessage("refresh_ui_data");
    }
    #endregion
    // Use this for initialization
    void Start () {
        // Effect can be reached through Instance only after this line has run.
        Instance = this;
    }
    
    // Update is called once per frame
    void Update () 
    {
    }
    
}
