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
            done(button);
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
}
