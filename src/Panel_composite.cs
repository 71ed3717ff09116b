/*
 * Runs a timed writing mini-game on a UI panel: a scripted chat names the assigned title, then the
 * player picks one of three random type-1 elements, which sets the starting stats and per-stat
 * rates. Next comes one of three type-2 elements, which scales those rates by its factors and a
 * random 0.8–1.2 multiplier. A coroutine then ticks 400 times, growing stats by chance and
 * spawning clickable type-3 inspiration buttons that add a larger one-off bonus. Every assignment
 * to a stat property updates its label and floats any positive change. When writing ends, the
 * panel destroys itself and pays Wisdom by score rank.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Panel_composite : MonoBehaviour {
    public Text MyText;
    public Text SkillText;
    public Text LogicText;
    public Text imaginationText;
    public Text conceptionText;
    public GameObject ButtonListGameObject;
    public GameObject ChooseGameObject;
    public GameObject TitleGameObject;
    public GameObject InspirationGameObject;
    public GameObject ListGameObject;
    public GameObject AddvalueGameObject;
    /// <summary>
    /// Row of composition_title used for the title text and the base rates; it must be set before
    /// init, since mytalk and element_effect read it.
    /// </summary>
    public int id;
    private int logic;
    private int imagination;
    private int conception;
    private int skill;
    /// <summary>
    /// The four stat properties work alike: the setter takes the difference from the old value,
    /// stores the new value, rewrites the label and passes the difference to add_value, which
    /// floats it only when positive; going from 10 to 13 floats "+3", while resetting to 0 shows
    /// nothing.
    /// </summary>
    public int Skill
    {
        get { return skill; }
        set
        {
            int thevalue = value - skill;
            skill = value;
            SkillText.text = skill.ToString();
            add_value(thevalue, SkillText.gameObject.transform.parent.gameObject);
        }
    }
    public int Logic
    {
        get { return logic; }
        set
        {
            int thevalue = value - logic;
            logic = value;
            LogicText.text = logic.ToString();
            add_value(thevalue, LogicText.gameObject.transform.parent.gameObject);
        }
    }
    public int Imagination
    {
        get { return imagination; }
        set
        {
            int thevalue = value - imagination;
            imagination = value;
            imaginationText.text = imagination.ToString();
            add_value(thevalue, imaginationText.gameObject.transform.parent.gameObject);
        }
    }
    public int Conception
    {
        get { return conception; }
        set
        {
            int thevalue = value - conception;
            conception = value;
            conceptionText.text = conception.ToString();
            add_value(thevalue, conceptionText.gameObject.transform.parent.gameObject);
        }
    }
    /// <summary>
    /// Per-stat weights: seeded from the title row, scaled by the chosen type, then used both as
    /// gain multipliers and, divided by allcount, as each stat's odds of growing in a tick.
    /// </summary>
    public float logic_rate, imagination_rate, conception_rate, skill_rate;
    AudioSource audioSource;
    /// <summary>
    /// Sum of the four rates, fixed when writing starts.
    /// </summary>
    float allcount;

    /// <summary>
    /// Wisdom paid per score rank, indexed 0 to 4 by score_rank.
    /// </summary>
    int[] rewards = { 0, 150, 300, 500, 1000 };

    private void Awake()
    {
        // Requires a child named "Audio Source"; it plays only while the writing loop runs.
        audioSource = transform.Find("Audio Source").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Resets stats through the properties so the labels refresh, then starts the dialogue; the
    /// opening chat 60001 plays once per record, tracked by adding 30 to RecordcomedyInts after it
    /// finishes.
    /// </summary>
    public void init()
    {
        Logic = 0;
        Imagination = 0;
        Conception = 0;
        Skill = 0;
        logic_rate = 0;
        imagination_rate = 0;
        conception_rate = 0;
        skill_rate = 0;
        TitleGameObject.SetActive(false);
        MyText.text = "";
        if (record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(30))
        {
            mytalk();
        }
        else
        {
            chat_manager.InstanceChatManager.start_chat(60001, 0, 0, () =>
            {
                mytalk();
                record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(30);
            });
        }
    }

    public void mytalk()
    {
        // Three chained chats, each started in the previous one's callback, so the title appears
        // only after the second line and the element buttons only after the third.
        chat_manager.InstanceChatManager.start_chat(701002, 0, 0, () =>
        {
            string title = ReadXml.GetData("composition_title", id).GetString("name");
            chat_manager.InstanceChatManager.start_chat(701002, 0, 0, () =>
            {
                transform.Find("title").GetComponent<Text>().text = title;
                chat_manager.InstanceChatManager.start_chat(701002, 0, 0, () =>
                {
                    MyText.DOText(ReadXml.GetString("Composite_Element1"), 0.1f, true, ScrambleMode.None, null);
                    choose_element();
                    TitleGameObject.SetActive(true);
                }, ReadXml.GetString("Composite_Element2"));
            }, title + "!");
        }, ReadXml.GetString("Composite_Title"));
    }

    void choose_element()
    {
        List<int> idlist = new List<int>();
        // Draws random type-1 rows until three distinct ids are collected, so the table needs at
        // least three type-1 rows or this loop never ends.
        do
        {
            int lastid = ReadXml.GetRandomID("composition_element", "type", 1.ToString());
            if (!idlist.Contains(lastid))
            {
                idlist.Add(lastid);
            }
        } while (idlist.Count < 3);
        print(idlist);
        foreach (int id in idlist)
        {
            GameObject obj = Instantiate(ChooseGameObject, ButtonListGameObject.transform);
            // The button name carries the id; the click handler parses it back, and the loop
            // variable here shadows the id field.
            obj.name = id.ToString();
            obj.transform.Find("Text").GetComponent<Text>().text = ReadXml.GetData("composition_element", id).GetString("name");
            obj.GetComponent<Button>().onClick.AddListener(() =>
            {
                element_choosed(int.Parse(obj.name));
            });
        }
    }

    public void element_choosed(int id)
    {
        // Removes the choice buttons so a second click cannot choose again.
        syvenex_lib.clear_childs(ButtonListGameObject);
        MyText.text = "";
        // Stats are applied and the next choice opened only after the typing tween completes.
        MyText.DOText(ReadXml.GetString("Composite_ElementChoose") + ReadXml.GetData("composition_element", id).GetString("name"), 0.1f, true, ScrambleMode.None, null).OnComplete(() =>
        {
            element_effect(id);
            chat_manager.InstanceChatManager.start_chat(701002, 0, 0, () =>
            {
                choosetype();
            }, ReadXml.GetString("Composite_Type"));
        });
    }

    /// <summary>
    /// Overwrites the rates with the title row's values and sets each stat to the element's base
    /// times that rate, rounded up; base_logic 7 at logic rate 1.5 gives ceil(10.5) = 11.
    /// </summary>
    public void element_effect(int element_id)
    {
        XmlData titldata = ReadXml.GetData("composition_title", id);
        XmlData elementdata = ReadXml.GetData("composition_element", element_id);
        logic_rate = titldata.GetFloat("logic");
        imagination_rate = titldata.GetFloat("imagination");
        conception_rate = titldata.GetFloat("conception");
        skill_rate = titldata.GetFloat("skill");
        Logic = Mathf.CeilToInt(elementdata.GetInt("base_logic") * logic_rate);
        Imagination = Mathf.CeilToInt(elementdata.GetInt("base_imagination") * imagination_rate);
        Conception = Mathf.CeilToInt(elementdata.GetInt("base_conception") * conception_rate);
        Skill = Mathf.CeilToInt(elementdata.GetInt("base_skill") * skill_rate);
        print(Logic);
        MyText.text = "";
    }
    void choosetype()
    {
        List<int> idlist = new List<int>();
        // Same distinct draw as choose_element, over type-2 rows.
        while (idlist.Count < 3)
        {
            int lastid = ReadXml.GetRandomID("composition_element", "type", 2.ToString());
            if (!idlist.Contains(lastid))
            {
                idlist.Add(lastid);
            }
        }
        foreach (int id in idlist)
        {
            GameObject obj = Instantiate(ChooseGameObject, ButtonListGameObject.transform);
            obj.name = id.ToString();
            obj.transform.Find("Text").GetComponent<Text>().text = ReadXml.GetData("composition_element", id).GetString("name");
            obj.GetComponent<Button>().onClick.AddListener(() =>
            {
                type_choosed(int.Parse(obj.name));
            });
        }
    }

    void type_choosed(int type_id)
    {
        syvenex_lib.clear_childs(ButtonListGameObject);
        MyText.text = "";
        XmlData data = ReadXml.GetData("composition_element", type_id);
        // The tween callback runs later, but the rate scaling below happens at once, so the
        // coroutine always sees the scaled rates.
        MyText.DOText(ReadXml.GetString("Composite_TypeChoose") + data.GetString("name"), 0.1f, true, ScrambleMode.None, null).OnComplete(() =>
        {
            chat_manager.InstanceChatManager.start_chat(701002, 0, 0, () =>
            {
                MyText.text = "";
                audioSource.volume = audio_manager.InstanceAudioManager.audioSource.volume;
                audioSource.Play();
                // Halves the background music while writing; writingEnumerator doubles it back
                // when done.
                audio_manager.InstanceAudioManager.bgmSource.volume *= 0.5f;
                StartCoroutine("writingEnumerator");
            }, ReadXml.GetString("Composite_Start"));
        });
        // Each rate is multiplied by the type's factor and its own random 0.8–1.2; a factor of 1.5
        // on logic rate 1.0 gives between 1.2 and 1.8.
        logic_rate *= data.GetFloat("logic") * Random.Range(0.8f, 1.2f);
        imagination_rate *= data.GetFloat("imagination") * Random.Range(0.8f, 1.2f);
        conception_rate *= data.GetFloat("conception") * Random.Range(0.8f, 1.2f);
        skill_rate *= data.GetFloat("skill") * Random.Range(0.8f, 1.2f);
        print(logic_rate);
    }

    IEnumerator writingEnumerator()
    {
        // allcount is fixed here, so the odds used by add_value stay the same for the whole run.
        allcount = logic_rate + imagination_rate + conception_rate + skill_rate;
        int count = 0;
        lzhspine.change_anim_ui2(transform.Find("Image").Find("spine").GetComponent<Spine.Unity.SkeletonGraphic>(),
            transform.Find("Image").Find("spine").GetComponent<Spine.Unity.SkeletonGraphic>().SkeletonDataAsset, "play", false);

        // 400 ticks at 0.1 seconds each last about 40 seconds; each tick tries one stat gain and
        // may spawn an inspiration.
        for (int i = 0; i < 400; i++)
        {
            add_value();
            print(count);
            if (NumbercialDesigner.probability(10))
            {
                create_inspiration();
            }
            yield return new WaitForSeconds(0.1f);
        }
        audio_manager.InstanceAudioManager.bgmSource.volume *= 2f;
        audioSource.Stop();
        // Unity defers Destroy to the end of the frame, so reward still runs on this instance.
        chat_manager.InstanceChatManager.start_chat(701002, 0, 0, () =>
        {
            Destroy(gameObject);
            reward();
        }, ReadXml.GetString("Composite_Complete"));
    }
    int score_rank;
    int score;
    void reward()
    {
        // Ranks are checked in rising order and each match overwrites score_rank, so the highest
        // threshold strictly exceeded wins: a score of 1200 passes 500 and 1000 but not 1800,
        // giving rank 2 and 300 Wisdom; exactly 500 stays at rank 0.
        score = Logic + Imagination + Conception + Skill;
        ranking_score(500, 1);
        ranking_score(1000, 2);
        ranking_score(1800, 3);
        ranking_score(2800, 4);
        // The tip text key is chosen by rank and formatted with the Wisdom amount.
        TipsManager.instance.AddTips(string.Format(ReadXml.GetString("Composite_Reward" + score_rank), rewards[score_rank]), 1);
        player_data.Instance.Wisdom += rewards[score_rank];
        switch (score_rank)
        {
            case 4:
                player_data.Instance.compositionCount++;
                global_data.InstanceGlobalData.SetAchievement("No first");
                break;
        }
        // Tells listeners such as the face label to redraw from player data.
        MessageCenter.sendMessage("refresh_ui_data", null);
    }
    void ranking_score(int min, int rankin)
    {
        if (score > min)
        {
            score_rank = rankin;
        }
    }
    /// <summary>
    /// Picks one of the four stats uniformly, since the int Random.Range excludes 4, then grows it
    /// only if a roll weighted by that stat's share of allcount succeeds.
    /// </summary>
    public void add_value()
    {
        int ran = UnityEngine.Random.Range(0, 4);
        print(ran);
        switch (ran)
        {
            case 0:
                if (NumbercialDesigner.probability(100 * logic_rate / allcount))
                {
                    // Gain is rate times the player attribute over 500 times a random 1–4, rounded
                    // up: logic_rate 1.2, Iq 250 and a roll of 3 give ceil(1.8) = 2. Conception
                    // scales with Eq, imagination with Imagination and skill with Memory.
                    Logic += Mathf.CeilToInt(logic_rate * (player_data.Instance.Iq / 500f) * Random.Range(1, 5));
                }
                break;
            case 1:
                if (NumbercialDesigner.probability(100 * conception_rate / allcount))
                {
                    Conception += Mathf.CeilToInt(conception_rate * (player_data.Instance.Eq / 500f) * Random.Range(1, 5));
                }
                break;
            case 2:
                if (NumbercialDesigner.probability(100 * imagination_rate / allcount))
                {
                    Imagination += Mathf.CeilToInt(imagination_rate * (player_data.Instance.Imagination / 500f) * Random.Range(1, 5));
                }
                break;
            case 3:
                if (NumbercialDesigner.probability(100 * skill_rate / allcount))
                {
                    Skill += Mathf.CeilToInt(skill_rate * (player_data.Instance.Memory / 500f) * Random.Range(1, 5));
                }
                break;
        }
    }
    /// <summary>
    /// Parallel arrays: entry i of the XML field names matches entry i of the label keys, in
    /// conception, imagination, logic, skill order.
    /// </summary>
    string[] inspritionXmlTexts = {"base_conception", "base_imagination", "base_logic", "base_skill" };
    string[] inspritionTexts = {"Composite_Comception", "Composite_Imagination", "Composite_Logic", "Composite_Skill" };

    public void create_inspiration()
    {
        // Places the button at a random point up to half the list's size either way from its
        // anchor.
        float x = Random.Range(-ListGameObject.GetComponent<RectTransform>().sizeDelta.x / 2, ListGameObject.GetComponent<RectTransform>().sizeDelta.x / 2);
        float y = Random.Range(-ListGameObject.GetComponent<RectTransform>().sizeDelta.y / 2, ListGameObject.GetComponent<RectTransform>().sizeDelta.y / 2);
        Vector2 anpos = new Vector2(x, y);
        GameObject button = Instantiate(InspirationGameObject, ListGameObject.transform);
        button.GetComponent<RectTransform>().anchoredPosition = anpos;
        int lastid = ReadXml.GetRandomID("composition_element", "type", 3.ToString());
        button.name = lastid.ToString();
        button.transform.Find("Text").GetComponent<Text>().text = ReadXml.GetData("composition_element", lastid).GetString("name");
        button.transform.DOShakeScale(1, 0.2f, 2, 20);
        // Unclicked inspirations vanish after 2 seconds.
        Destroy(button, 2);
        button.transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Clicking keeps only this button, destroying every other child of list, and flies it
            // to property_bg while shrinking it to half size; the move speeds up as its time scale
            // rises to 5, and the bonus is applied when it lands.
            for (int i = 0; i < transform.Find("list").childCount; i++)
            {
                if(transform.Find("list").GetChild(i).gameObject == button)
                {
                    continue;
                }
                Destroy(transform.Find("list").GetChild(i).gameObject);
            }
            Tweener tweener = button.transform.DOMove(gameObject.transform.Find("property_bg").gameObject.transform.position, 0.5f);
            Tweener twscale = button.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.5f);
            tweener.DOTimeScale(5, 0.5f);
            tweener.OnComplete(() =>
            {
                get_inspiration(int.Parse(button.name));
                Destroy(button);
            });
        });
        // Hovering shows the element's stat hints in the button's desc child; leaving clears them.
        EventTriggerListener.Get(button).onEnter = delegate (GameObject buttonGameObject)
        {
            buttonGameObject.transform.Find("desc").GetComponent<Text>().text = insprition_enter_text(int.Parse(buttonGameObject.name));
        };
        EventTriggerListener.Get(button).onExit = delegate (GameObject buttonGameObject)
        {
            buttonGameObject.transform.Find("desc").GetComponent<Text>().text = "";
        };
    }
    /// <summary>
    /// Builds a hint from each nonzero base stat; base_logic 6 and base_skill -2 give the logic
    /// label with "++  " followed by the skill label with "-  ".
    /// </summary>
    string insprition_enter_text(int id)
    {
        string textstr = "";
        XmlData data = ReadXml.GetData("composition_element", id);
        for (int i = 0; i < 4; i++)
        {
            if (data.GetInt(inspritionXmlTexts[i]) != 0)
            {
                textstr += ReadXml.GetString(inspritionTexts[i]) + get_value_sign(data.GetInt(inspritionXmlTexts[i]));
            }
        }
        return textstr;
    }
    /// <summary>
    /// Marks strength: 5 or more gives "++", 1 to 4 "+", -1 to -4 "-", -5 or less "--"; zero would
    /// take the "-" branch, which the caller avoids by skipping zeros.
    /// </summary>
    string get_value_sign(int value)
    {
        string text = "";
        if (value > 0)
        {
            if(value >= 5)
            {
                text = "++  ";
            }
            else
            {
                text = "+  ";
            }
        }
        else
        {
            if (value <=-5)
            {
                text = "--  ";
            }
            else
            {
                text = "-  ";
            }
        }
        return text;
    }
    public void get_inspiration(int id)
    {
        XmlData data = ReadXml.GetData("composition_element", id);
        // The bonus is five times the element's base times the current rate, rounded up: base 2 at
        // rate 1.1 adds ceil(11.0) = 11.
        int logicadd = Mathf.CeilToInt(data.GetInt("base_logic") * logic_rate * 5);
        int imaginationadd = Mathf.CeilToInt(data.GetInt("base_imagination") * imagination_rate * 5);
        int conceptionadd = Mathf.CeilToInt(data.GetInt("base_conception") * conception_rate * 5);
        int skilladd = Mathf.CeilToInt(data.GetInt("base_skill") * skill_rate * 5);
        // Writes the backing fields, not the properties, so the setters' popups are skipped;
        // labels and white popups are done explicitly below instead. Negative bonuses lower the
        // stat but float nothing.
        logic += logicadd;
        imagination += imaginationadd;
        conception += conceptionadd;
        skill += skilladd;
        conceptionText.text = Conception.ToString();
        LogicText.text = Logic.ToString();
        imaginationText.text = Imagination.ToString();
        SkillText.text = Skill.ToString();
        add_value(logicadd, LogicText.gameObject.transform.parent.gameObject, 2);
        add_value(imaginationadd, imaginationText.gameObject.transform.parent.gameObject, 2);
        add_value(conceptionadd, conceptionText.gameObject.transform.parent.gameObject, 2);
        add_value(skilladd, SkillText.gameObject.transform.parent.gameObject, 2);
    }
    /// <summary>
    /// Floats "+value" under the stat's parent, fading over 2 seconds while rising to local y 150,
    /// then destroys it; type 2 tints it white at once. Zero or negative values show nothing.
    /// </summary>
    void add_value(int value,GameObject obj,int type = 1)
    {
        if (value > 0)
        {
            GameObject valueGameObject = Instantiate(AddvalueGameObject, obj.transform);
            valueGameObject.transform.GetComponent<Text>().text = "+" + value.ToString();
            if (type == 2)
            {
                valueGameObject.transform.GetComponent<Text>().DOColor(Color.white, 0);
            }
            valueGameObject.transform.GetComponent<Text>().DOFade(0, 2);
            valueGameObject.transform.DOLocalMoveY(150, 2).OnComplete(() =>
            {
                Destroy(valueGameObject);
            });
        }
    }
    /// <summary>
    /// Looks up the child labels and list by name each time the panel is enabled, replacing any
    /// references set in the inspector.
    /// </summary>
    void OnEnable()
    {
        MyText = transform.Find("Text").GetComponent<Text>();
        SkillText = transform.Find("skill").Find("value").gameObject.GetComponent<Text>();
        LogicText = transform.Find("logic").Find("value").gameObject.GetComponent<Text>();
        imaginationText = transform.Find("imagination").Find("value").gameObject.GetComponent<Text>();
        conceptionText = transform.Find("conception").Find("value").gameObject.GetComponent<Text>();
        ListGameObject = transform.Find("list").gameObject;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
