/*
 * A skill row in the learn list. Its config fields are read from the "skill" XML table by id, and
 * the wisdom cost it shows is the config cost scaled by get_selfvalue from the player's
 * attributes. Clicking the row spends wisdom and runs finishskillEnumerator, which pays the
 * reward, moves the skill from skill_manager's UnlockDictionary to LearnedDictionary, adds subject
 * bonuses, waits one second, may grant a trick, and then destroys the row. The static create
 * builds a copy with no scene object, used for dictionary entries and for reading config values.
 * Rows listen for "refresh_ui_data" while enabled, so their cost and button follow the player's
 * changing Wisdom and attributes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using DG.Tweening;

public class skill : MonoBehaviour
{

    public int id; //序号
    public string name; //名称
    public int type;//作用类型

    public int end_type;//终结同type技能

    public int order;//排序

    public int need_exp;//需求经验 业务数据

    public int need_wisdom;//需求智慧

    /// <summary>
    /// Numerator in get_selfvalue: a larger value makes the skill dearer relative to the player's
    /// attributes.
    /// </summary>
    public int value;//权重

    /// <summary>
    /// These seven are treated as flags. Only a value of 1 counts, both in showicon and in
    /// get_selfvalue.
    /// </summary>
    public int IQ;//影响属性
    public int EQ;//影响属性
    public int imagination;//影响属性
    public int memory;//影响属性
    public int stamination;//影响属性
    public int charm;//影响属性
    public int confidence;//影响属性

    public int unlock_skill;//解锁技能
    public int reward_id;//奖励
    public int task_open;//激活任务
    public string desc;//描述

    public int trick;//解锁招式

    public int math;//提升值
    public int chinese;//提升值
    public int english;//提升值
    public int Liberalarts;//提升值
    public int science;//提升值
    public int process;//提升值

    public int learn_chat;//学习触发剧情

    public int need_week;//需求周数
    public int remain_week;//剩余时间

    public bool islearning;//正在学习

    /// <summary>
    /// Holds the unscaled config cost. need_wisdom is overwritten with the scaled, capped cost on
    /// scene rows.
    /// </summary>
    public int forever_need_wisdom;
    /// <summary>
    /// Upper cap for both the displayed cost and the get_selfvalue multiplier.
    /// </summary>
    public static int max_need_wisdom = 999;

    public List<Sprite> IconSprites;
    public GameObject SpriteGameObject;
    GameObject buttonGameObject;
    Text buttonText;
    private Button button;
    public GameObject EffectGraphic;
    public int sex;

    public skill()
    {

    }
    /// <summary>
    /// Builds a data-only skill with no scene object. Its need_wisdom is the unscaled config cost
    /// capped at max_need_wisdom, so it differs from the cost shown on the row.
    /// </summary>
    public static skill create(int skill_id)
    {
        skill newSkill = new skill();
        InitData(newSkill, skill_id);
        newSkill.need_wisdom = Mathf.Min(Mathf.CeilToInt(newSkill.forever_need_wisdom), max_need_wisdom);
        return newSkill;
    }
    static void InitData(skill curSkill, int skill_id)
    {

        // need_wisdom and forever_need_wisdom are both read from the same need_wisdom column, and
        // callers then overwrite need_wisdom.
        XmlData data = ReadXml.GetData("skill", skill_id);
        curSkill.id = skill_id;
        curSkill.name = data.GetString("name");
        curSkill.type = data.GetInt("type");
        curSkill.end_type = data.GetInt("end_type");
        curSkill.order = data.GetInt("order");
        curSkill.need_exp = data.GetInt("need_exp");
        curSkill.need_wisdom = data.GetInt("need_wisdom");
        curSkill.value = data.GetInt("value");
        curSkill.IQ = data.GetInt("IQ");
        curSkill.EQ = data.GetInt("EQ");
        curSkill.imagination = data.GetInt("imagination");
        curSkill.memory = data.GetInt("memory");
        curSkill.stamination = data.GetInt("stamination");
        curSkill.charm = data.GetInt("charm");
        curSkill.confidence = data.GetInt("confidence");
        curSkill.unlock_skill = data.GetInt("unlock_skill");
        curSkill.reward_id = data.GetInt("reward_id");
        curSkill.task_open = data.GetInt("task_open");
        curSkill.desc = data.GetString("desc");
        curSkill.trick = data.GetInt("trick");
        curSkill.math = data.GetInt("math");
        curSkill.chinese = data.GetInt("chinese");
        curSkill.english = data.GetInt("english");
        curSkill.Liberalarts = data.GetInt("Liberalarts");
        curSkill.science = data.GetInt("science");
        curSkill.process = data.GetInt("process");
        curSkill.forever_need_wisdom = data.GetInt("need_wisdom");
        curSkill.learn_chat = data.GetInt("learn_chat");
        curSkill.sex = data.GetInt("sex");

    }

    public void create_data(int id)
    {

        InitData(this, id);

        // Cost example: base 20, value 10, only IQ flagged, player Iq 4. Then total is 5,
        // (10/5)^2.2 ≈ 4.59, and ceil(91.9) = 92, which is then capped at 999.
        this.need_wisdom = Mathf.Min(Mathf.CeilToInt(ReadXml.GetData("skill", id).GetInt("need_wisdom") * get_selfvalue()), max_need_wisdom);
        gameObject.name = id.ToString();
        gameObject.transform.Find("name").GetComponent<Text>().text = this.name; //技能名称

        // buttonText and button are set in Awake, which Unity runs during Instantiate, so
        // create_data can be called right after the row is instantiated.
        this.buttonText.text = need_wisdom.ToString();
        button.interactable = this.need_wisdom <= player_data.Instance.Wisdom;

        showicon();

        image_update(this.process, transform.Find("Image").GetComponent<Image>());

        // Rows whose order exceeds 7 get a light cyan tint.
        if (order > 7)
        {
            gameObject.GetComponent<Image>().color = new Color(0.6f, 1.0f, 1.0f, 1.0f);
        }


    }
    public static void image_update(int process, Image myImage)
    {
        // The lifeprocess row for the skill's process gives the icon file name under
        // UI/Main_ui/icon.
        var resoursepath = ReadXml.GetData("lifeprocess", process).GetString("Image");
        myImage.sprite = Resources.Load("UI/Main_ui/icon/" + resoursepath, typeof(Sprite)) as Sprite;

    }
    void addicon(string path)
    {
        // Icons are parented under the row's Panel_icon child.
        GameObject tempGameObject = Instantiate(SpriteGameObject, gameObject.transform.Find("Panel_icon").gameObject.transform);

        tempGameObject.GetComponent<Image>().sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
        tempGameObject.GetComponent<RectTransform>().sizeDelta = new Vector3(1, 1, 1);
    }

    public void showicon()
    {
        // Builds one rich-text string from the attribute names whose flag is 1, each in its own
        // color. The IQ entry has no padding spaces; the rest are padded on both sides.
        string show = string.Empty;

        if (IQ == 1)
        {
            show = show + "<color=#9fd121>" + ReadXml.GetString("IQ") + "</color>";
        }
        if (EQ == 1)
        {
            show = show + " <color=#fd5b5b>" + ReadXml.GetString("EQ") + "</color> ";
        }
        if (imagination == 1)
        {
            show = show + " <color=#ff64f6>" + ReadXml.GetString("Imagination") + "</color> ";
        }
        if (memory == 1)
        {
            show = show + " <color=#ffe400>" + ReadXml.GetString("Memory") + "</color> ";
        }
        if (stamination == 1)
        {
            show = show + " <color=#3cd8fa>" + ReadXml.GetString("Stamination") + "</color> ";
        }
        if (charm == 1)
        {
            show = show + " <color=#f6d09e>" + ReadXml.GetString("Charm") + "</color> ";
        }
        if (confidence == 1)
        {
            show = show + " <color=#EB7350>" + ReadXml.GetString("Confidence") + "</color> ";
        }
        gameObject.transform.Find("Text").GetComponent<Text>().text = show;
    }


    public float get_selfvalue()
    {
        // Sums 1 plus every flagged attribute of the player. value/total raised to 2.2 is then
        // clamped to [1, 999], so whenever total is at least value the multiplier is 1 and the
        // cost falls back to the config cost.
        float total = 1;
        if (IQ == 1)
        {
            total += player_data.Instance.Iq;
        }
        if (EQ == 1)
        {
            total += player_data.Instance.Eq;
        }
        if (imagination == 1)
        {
            total += player_data.Instance.Imagination;
        }
        if (memory == 1)
        {
            total += player_data.Instance.Memory;
        }
        if (stamination == 1)
        {
            total += player_data.Instance.Stamination;
        }
        if (charm == 1)
        {
            total += player_data.Instance.Charm;
        }
        if (confidence == 1)
        {
            total += player_data.Instance.Confidence;
        }
        // The floor of 1 keeps the division finite when the flagged attributes sum to zero or
        // below.
        total = Mathf.Max(1, total);

        return Mathf.Min(max_need_wisdom, Mathf.Max(1, Mathf.Pow(value / total, 2.2f)));
    }

    public void use_button()
    {
        learnstart();    //立即学习
    }
    public void learnstart()
    {
        // A skill already being learned has left UnlockDictionary, so a second click spends nothing.
        if (!skill_manager.InstanceManager.UnlockDictionary.ContainsKey(id))
        {
            return;
        }
        // need_wisdom here is the scaled cost last computed by create_data or updatavalue.
        if (need_wisdom <= player_data.Instance.Wisdom)
        {
            gameObject.transform.Find("Button").gameObject.transform.Find("Text").gameObject.SetActive(false);   //价值按钮消失

            // Wisdom is taken before the coroutine runs, while the skill is still in UnlockDictionary.
            player_data.Instance.Wisdom -= need_wisdom;

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.SkillLearn + id);
            // finish_skill runs the coroutine up to its first yield at once, so rewards and
            // dictionary moves are done before Addprocess is called.
            finish_skill(id);
            lifeprocess_manager.InstanceLifeprocessManager.Addprocess(process);
        }
        else
        {
            // With too little wisdom nothing is spent; a message is mailed instead.
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Skill_WisdomNotEnough"));
        }
    }
    public void remove_item()
    {
        // The row is destroyed only while its list is visible, but the count badge is refreshed
        // either way.
        if (gameObject.transform.parent.gameObject.activeSelf == true)
        {
            Destroy(gameObject);
        }
        skill_manager.InstanceManager.showcount();
    }
    public void finish_skill(int id)
    {
        // StartCoroutine runs the coroutine synchronously until its one-second wait, so the
        // completion tip appears after the skill is already in LearnedDictionary.
        StartCoroutine(finishskillEnumerator());
        tips_property_manager.instance.show_complete_skill2(this);

    }
    IEnumerator finishskillEnumerator()
    {
        // The membership check makes the coroutine do nothing for a skill that is no longer in
        // UnlockDictionary.
        if (skill_manager.InstanceManager.UnlockDictionary.ContainsKey(this.id))
        {
            // The reward id comes from the UnlockDictionary entry, which is read before that entry
            // is removed.
            effect_data.Instance.Effect(skill_manager.InstanceManager.UnlockDictionary[this.id].reward_id);  //执行奖励效果
            skill_manager.InstanceManager.UnlockDictionary.Remove(this.id);
            tips_property_manager.instance.hangOverTipsclose();

            // Each create(id) call reloads the config row. A subject bonus is added only when it
            // is nonzero.
            if (create(id).math != 0)
            {
                player_data.Instance.math += create(id).math;
            }
            if (create(id).chinese != 0)
            {
                player_data.Instance.chinese += create(id).chinese;
            }
            if (create(id).english != 0)
            {
                player_data.Instance.english += create(id).english;
            }
            if (create(id).Liberalarts != 0)
            {
                player_data.Instance.Liberalarts += create(id).Liberalarts;
            }
            if (create(id).science != 0)
            {
                player_data.Instance.science += create(id).science;

            }
            // The learned entry is a fresh data-only copy, not this scene row, so it outlives the
            // Destroy below.
            skill_manager.InstanceManager.LearnedDictionary.Add(id, create(id));
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Skill_Learned") + this.name);
            audio_manager.InstanceAudioManager.PlayAudio("learn_skill");
            // Broadcasting refresh_ui_data makes every listening row recompute its cost and button
            // state against the reduced Wisdom.
            MessageCenter.sendMessage("refresh_ui_data", null);
            MessageCenter.RemoveMsgListener("refresh_ui_data", new MessageCenter.delmsgdelivery(updatavalue));
            this.buttonGameObject.GetComponent<Image>().sprite = buttonGameObject.GetComponent<skill_button>().imageup;    //更换按钮图片
            this.buttonGameObject.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0);
            this.buttonText.gameObject.SetActive(false);
            if (learn_chat != 0)
            {
                chat_manager.InstanceChatManager.start_chat(learn_chat);
            }

            // The effect is parented to this row, so it goes away with the row after the
            // one-second wait.
            GameObject graphic = Instantiate(EffectGraphic, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform);

            graphic.GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, "play", false); //播放强化的粒子特效
            for (int i = 0; i < 1; i++)
            {
                yield return new WaitForSeconds(1.0f);
            }

            // A trick is granted only when the skill names one and that trick's maxround is still
            // above the current round.
            int trickid = create(id).trick;
            if (trickid != 0 && global::trick.create(trickid).maxround > player_data.Instance.Round_current)
            {
                trick_manager.InstanceManager.LearnedTricks.Add(trickid, global::trick.create(trickid));
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.TrickGet + trickid);

                trick_manager.InstanceManager.showcue();
                trick_manager.InstanceManager.trick_sort();
                MessageCenter.sendMessage("trick_list_init", null);
                TipsManager.instance.AddTips(ReadXml.GetString("Skill_GetNewTrick") + global::trick.create(trickid).name, 1);
            }
            Destroy(this.gameObject);
            tips_property_manager.instance.hangOverTipsclose();
            skill_manager.InstanceManager.showcount();
        }

    }

    void Start()
    {
        updatavalue();

    }

    void Awake()
    {
        this.buttonGameObject = this.transform.Find("Button").gameObject;
        this.button = buttonGameObject.GetComponent<Button>();
        this.buttonText = buttonGameObject.transform.Find("Text").GetComponent<Text>();

        // The row is registered with the ScrollRect four parents up through ScrollRectListener.
        ScrollRectListener scrollRectListener = ScrollRectListener.GetGameobject(this.gameObject);
        scrollRectListener.SetScrollRect(transform.parent.parent.parent.parent.GetComponent<ScrollRect>());

        // Hovering shows a tooltip and leaving closes it.
        EventTriggerListener.Get(this.gameObject).onEnter = OnEnter;
        EventTriggerListener.Get(this.gameObject).onExit = OnExit;
        return;
    }
    private void OnEnable()
    {
        // Rows receive refreshes only while enabled. Start does a single refresh when the row
        // first starts.
        MessageCenter.AddMsgListener("refresh_ui_data", updatavalue);
    }
    private void OnDisable()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", updatavalue);
    }
    void updatavalue(keyValueUpdate kv)
    {
        updatavalue();
    }
    public void updatavalue()
    {
        // Refreshes only while the skill list panel is active, using the same scaled and capped
        // cost as create_data.
        if (item_manager_skill.InstanceItemManagerSkill.gameObject.activeSelf)
        {
            this.need_wisdom = Mathf.Min(max_need_wisdom, Mathf.CeilToInt(ReadXml.GetData("skill", id).GetInt("need_wisdom") * get_selfvalue()));
            buttonText.text = this.need_wisdom.ToString();
            // interactable is written only when the affordability result changes.
            if (button.interactable != this.need_wisdom <= player_data.Instance.Wisdom)
            {
                button.interactable = this.need_wisdom <= player_data.Instance.Wisdom;
            }
        }
    }
    void OnEnter(GameObject go)
    {
        // name here is the skill's config name field, which hides the inherited Object.name. The
        // tooltip is placed at a fixed position.
        tips_property_manager.instance.hangOverTipsShow(name, desc, new Vector3(462, 386, 0));
    }
    void OnExit(GameObject go)
    {
        tips_property_manager.instance.hangOverTipsclose();
    }
    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", updatavalue);

    }
}
