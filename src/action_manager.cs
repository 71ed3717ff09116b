using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The week's action buttons under this object: each must be clicked before the next week.
/// Every button is loaded from "UI/Main_ui/action/" + its kind.
/// </summary>
public class action_manager : MonoBehaviour
{
    public static action_manager Instance;

    public List<GameObject> ActionGameObjectsliList = new List<GameObject>();
    public List<int> FacefightList = new List<int>();
    public List<int> ComedyList = new List<int>();

    /// <summary>
    /// The starshow row of the talent show queued this week, its kind (0 learning, 1 charm,
    /// 2 weirdness, 3 shock) and the award won in it (0 none, 1 the award, 2 the big award).
    /// </summary>
    public int current_starshow_id;
    public int starshow_type;
    public int Current_reward;

    void Awake()
    {
        Instance = this;
    }

    GameObject add_button(string kind)
    {
        GameObject button = Instantiate(Resources.Load<GameObject>("UI/Main_ui/action/" + kind), transform);
        ActionGameObjectsliList.Add(button);
        return button;
    }

    /// <summary>
    /// Removes a clicked button from the queue.
    /// </summary>
    void done(GameObject button)
    {
        ActionGameObjectsliList.Remove(button);
        Destroy(button);
    }

    /// <summary>
    /// Shakes the buttons still waiting.
    /// </summary>
    public void shakepanel()
    {
        transform.DOShakePosition(0.5f, new Vector3(10, 0, 0));
    }

    /// <summary>
    /// A comedy's chat, started when its button is clicked.
    /// </summary>
    public void add_button_comedy(int comedyId)
    {
        ComedyList.Add(comedyId);
        GameObject button = add_button("comedy");
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            ComedyList.Remove(comedyId);
            // A comedy seen is kept in the record, so its conditions never queue it again.
            record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(comedyId);
            done(button);
            // The close friend's event opens her besties' invitations.
            if (comedyId == DEF.CloseFriendEventId)
                BoysManager.Instance.CloseFriendEvent();
            chat_manager.InstanceChatManager.start_chat(ReadXml.GetData("comedy", comedyId).GetInt("chat_id"));
        });
    }

    /// <summary>
    /// A boy's event, opened in its panel when its button is clicked.
    /// </summary>
    public void AddBoyEventButton(int boyId, int eventId)
    {
        GameObject button = add_button("boy_event");
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            done(button);
            Instantiate(Resources.Load<GameObject>("UI/Boys/Panel_BoyEvent"), UIManager.instance.Canvas_transform)
                .GetComponent<Panel_BoyEvent>().Init(boyId, eventId);
        });
    }

    /// <summary>
    /// A face duel's marker, named after the duel; clicking it opens the choice of tricks.
    /// </summary>
    public void add_button_facefight(int facefightId)
    {
        GameObject button = add_button("facefight");
        button.name = facefightId.ToString();
        facefight marker = button.GetComponent<facefight>();
        marker.facefight_id = facefightId;
        button.GetComponent<Button>().onClick.AddListener(() => marker.create_choose_panel(facefightId));
    }

    /// <summary>
    /// A message of the message table, shown in its popup when its button is clicked.
    /// </summary>
    public void add_button_message(int messageId)
    {
        action_message message = add_button("message").GetComponent<action_message>();
        message.id = messageId;
        message.GetComponent<Button>().onClick.AddListener(() => message.showtext(messageId));
    }

    /// <summary>
    /// A button that opens its panel, "UIpanel/Panel_" + its kind, over the Canvas.
    /// </summary>
    void add_button_panel(string kind)
    {
        GameObject button = add_button(kind);
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            done(button);
            Instantiate(Resources.Load<GameObject>("UIpanel/Panel_" + kind), UIManager.instance.Canvas_transform);
        });
    }

    public void add_button_name()
    {
        add_button_panel("name");
    }

    public void add_button_flower(int id)
    {
        add_button_panel("flower");
    }

    public void add_button_score(int id)
    {
        add_button_panel("score");
    }

    /// <summary>
    /// The talent show of the starshow row id, of a kind drawn at random.
    /// </summary>
    public void add_button_starshow(int id)
    {
        current_starshow_id = id;
        starshow_type = Random.Range(0, 4);
        add_button_panel("starshow");
    }

    /// <summary>
    /// Ends a talent show: mails the award won and redraws the stats it raised.
    /// </summary>
    public void reward()
    {
        if (Current_reward > 0)
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("StartTrick_Reward" + Current_reward));
        MessageCenter.sendMessage("refresh_ui_data");
    }

    public void add_button_question(int id)
    {
        add_button_panel("question");
    }

    public void add_button_career()
    {
        add_button_panel("career");
    }

    public void add_button_fathertask()
    {
        add_button_panel("fathertask");
    }

    /// <summary>
    /// An essay on the composition_title row id.
    /// </summary>
    public void add_button_Composition(int id)
    {
        GameObject button = add_button("composition");
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            done(button);
            Panel_composite panel = Instantiate(Resources.Load<GameObject>("UIpanel/Panel_composition"), UIManager.instance.Canvas_transform).GetComponent<Panel_composite>();
            panel.id = id;
            panel.init();
        });
    }

    public void add_button_candidate()
    {
        add_button_panel("candidate");
    }

    public void AddButttonRedPacket()
    {
        add_button_panel("redpacket");
    }
}
