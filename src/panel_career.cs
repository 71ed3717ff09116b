/*
 * Lets the player pick a career goal. init builds one button per distinct end_type among the
 * learned skills, or a single type 0 button when none are learned, and then starts a chat chosen
 * by ReadXml.GetRandomID. A click passes the button's type to choose. choose stores it as
 * player_data.Instance.ideal, logs an analytics design event, adds an email and closes the panel
 * after a confirmation chat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class panel_career : MonoBehaviour
{


    public GameObject ItemGameObject;

    public void init()
    {
        // Collects distinct end types in the order they first appear among the learned skills.
        List<int> types = new List<int>();
        foreach (KeyValuePair<int, skill> learnedSkill in skill_manager.InstanceManager.LearnedDictionary)
        {
            int endType = ReadXml.GetData("skill", learnedSkill.Key).GetInt("end_type");
            if (!types.Contains(endType))
            {
                types.Add(endType);
            }
        }
        foreach (int type in types)
        {
            GameObject item
                 = Instantiate(ItemGameObject, gameObject.transform.position, Quaternion.identity, gameObject.transform.Find("mask").Find("rect").Find("list"));
            // The type id is kept in the object name and parsed back to an int on click.
            item.name = type.ToString();
            item.transform.Find("Text").GetComponent<Text>().text =
                ReadXml.GetData("end_type", type).GetString("title");
            item.GetComponent<Button>().onClick.AddListener(delegate ()

            {
                choose(int.Parse(item.name));
            });
        }
        // With no learned skills, type 0 is offered as the only choice.
        if (types.Count == 0)
        {
            GameObject item
                   = Instantiate(ItemGameObject, gameObject.transform.position, Quaternion.identity, gameObject.transform.Find("mask").Find("rect").Find("list"));
            item.name = 0.ToString();

            item.transform.Find("Text").GetComponent<Text>().text =
                ReadXml.GetData("end_type", 0).GetString("title");
            item.GetComponent<Button>().onClick.AddListener(delegate ()

            {
                choose(int.Parse(item.name));
            });
        }
        chat_manager.InstanceChatManager.start_chat(ReadXml.GetRandomID("chat", "type", "900000"),
           910000, 0);
    }

    public void choose(int id)
    {
        player_data.Instance.ideal = id;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.CareerChoose + id);
        string ideal = string.Format(ReadXml.GetString("Job_Dream"), ReadXml.GetData("end_type", id).GetString("title"));
        // The panel is destroyed only once this chat ends, while the email with the same text is
        // added at once.
        chat_manager.InstanceChatManager.start_chat(17001, 0, 0, () =>
        {
            Destroy(gameObject);
        }, ideal);
        emailbox.InstanceEmailbox.Addemail(ideal);
    }
    // Use this for initialization
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {

    }


}
