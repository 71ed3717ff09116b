/*
 * Drives one face-reward offer in the reward panel: it loads a row of the faceReward table by id
 * and draws it, and it settles the player's attempt to claim it. InitData copies the row into the
 * public fields. create builds a fresh object from it, and create_data re-points an existing scene
 * item at another id. refresh reads the shared completed ids, the reward-time counter and the
 * player's Face to decide whether the button shows, is enabled and which sprite it uses. is_win
 * spends one attempt, rolls against weight and on success applies the effect and life process and
 * records the id. It then refreshes this item and the whole manager panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class facereward : MonoBehaviour
{

    public int id;
    public string name;
    public int age;
    public string desc;
    public int needface;
    /// <summary>
    /// Percent chance of success; the roll in is_win succeeds when a float in 0 to 100 falls below
    /// it, so 0 never succeeds.
    /// </summary>
    public int weight;
    public string agree_dialogue;
    public string refuse_dialogue;
    /// <summary>
    /// Zero means the offer has no effect to apply on success.
    /// </summary>
    public int effect_id;
    public int Index;
    /// <summary>
    /// Row id in the lifeprocess table, used both for the icon image and for Addprocess on success.
    /// </summary>
    public int process;
    public bool is_done;
    public bool can_do;
    /// <summary>
    /// Zero means any sex; facereward_manager keeps only rows that are 0 or equal the player's sex.
    /// </summary>
    public int sex;
    public static facereward create(int id)
    {
        facereward result = new facereward();

        InitData(result, id);
        result.is_done = false;
        result.can_do = true;
        return result;
    }
    /// <summary>
    /// Leaves is_done and can_do untouched, so after create_data they stay stale until refresh
    /// recomputes them.
    /// </summary>
    private static void InitData(facereward face, int id)
    {
        XmlData data = ReadXml.GetData("faceReward", id);
        face.id = id;
        face.name = data.GetString("name");
        face.age = data.GetInt("age");
        face.desc = data.GetString("desc");
        face.needface = data.GetInt("needface");
        face.weight = data.GetInt("weight");
        face.agree_dialogue = data.GetString("agree_dialogue");
        face.refuse_dialogue = data.GetString("refuse_dialogue");
        face.effect_id = data.GetInt("effect_id");
        face.process = data.GetInt("process");
        face.sex = data.GetInt("sex");
    }
    public void create_data(int id)
    {
        InitData(this, id);
    }
    public void refresh()
    {
        gameObject.transform.Find("name").GetComponent<Text>().text = name;
        gameObject.transform.Find("condition").GetComponent<Text>().text = ReadXml.GetString("Face") + ">" + needface.ToString();
        gameObject.transform.Find("desc").GetComponent<Text>().text = desc;
        gameObject.transform.Find("icon").GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/icon/" + ReadXml.GetData("lifeprocess", process).GetString("Image"), typeof(Sprite)) as Sprite;
        // Completion comes from the manager's shared id list, not from this object's flag, so it
        // survives the item being re-pointed by create_data.
        if (facereward_manager.InstanceFacerewardManager.AlreadyIds.Contains(id))
            is_done = true;
        else
            is_done = false;
        if (!is_done)
        {
            gameObject.transform.Find("Button").transform.Find("winrate").GetComponent<Text>().text = ReadXml.GetString("FaceReward_SuccessRate") + weight.ToString()+"%";
        }
        else
        {
            gameObject.transform.Find("Button").transform.Find("winrate").GetComponent<Text>().text = string.Empty;
            gameObject.transform.Find("Button").gameObject.SetActive(false);
        }
        if (!is_done)
            {
            gameObject.transform.Find("Button").transform.Find("winrate").GetComponent<Text>().text = ReadXml.GetString("FaceReward_SuccessRate") + weight.ToString() + "%";
            // Face must be strictly greater than needface: with needface 50 a Face of 50 disables
            // the button, and 51 enables it. An attempt must also be left.
            if (player_data.Instance.Face > needface && facereward_manager.InstanceFacerewardManager.RewardTimes > 0)
            {
                can_do = true;
                gameObject.transform.Find("Button").GetComponent<button_effect>().enabled = true;
            }
            else
            {
                can_do = false;
                gameObject.transform.Find("Button").GetComponent<button_effect>().enabled = false;
            }
            if (can_do)
                gameObject.transform.Find("Button").GetComponent<Image>().sprite =  Resources.Load("UI/facereward/button_able", typeof(Sprite)) as Sprite;
            else
                 gameObject.transform.Find("Button").GetComponent<Image>().sprite = Resources.Load("UI/facereward/button_disable", typeof(Sprite)) as Sprite;
            }
            else
            {
            gameObject.transform.Find("Button").transform.Find("winrate").GetComponent<Text>().text =string.Empty;
            gameObject.transform.Find("Button").gameObject.SetActive(false);
         }
      
}
/// <summary>
/// Checks run in order: attempts left, then Face, then the random roll. Only the roll path spends
/// an attempt.
/// </summary>
public void is_win()
    {
        print(facereward_manager.InstanceFacerewardManager.RewardTimes);
        // Returns before anything is changed, so no attempt is spent and nothing is refreshed.
        if (facereward_manager.InstanceFacerewardManager.RewardTimes<=0)
        {
            TipsManager.instance.AddTips(ReadXml.GetString("FaceReward_TimesNotEnough"), 1);
            return;
        }
        if (player_data.Instance.Face > needface)
        {
            // The attempt is spent before the roll, so a failed roll still costs one. The setter
            // also updates the red point.
            facereward_manager.InstanceFacerewardManager.RewardTimes--;
            // Updates the counter text directly on the open panel clone, because RewardTimes
            // changed here and not through the panel.
            facereward_manager.InstanceFacerewardManager.transform.Find("Panel_facereward(Clone)").transform.Find("main").Find("reward_time").GetComponent<Text>().text = string.Format(ReadXml.GetString("FaceReward_Times"), facereward_manager.InstanceFacerewardManager.RewardTimes);
            if (Random.Range(0f, 100f) < weight)
            {
                TipsManager.instance.AddTips(ReadXml.GetString("FaceReward_Success"), 2);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.FaceReward + id);
                if (effect_id != 0)
                {
                    effect_data.Instance.Effect(effect_id);
                }
                lifeprocess_manager.InstanceLifeprocessManager.Addprocess(process);
                is_done = true;
                // Adding the id is what makes refresh hide this offer's button from now on.
                facereward_manager.InstanceFacerewardManager.AlreadyIds.Add(id);
                // The speech text is found two parents up. It is cleared first so that DOText
                // types the dialogue in from empty over half a second.
                gameObject.transform.parent.parent.gameObject.transform.Find("spine").Find("Text").GetComponent<Text>().text = string.Empty;
                gameObject.transform.parent.parent.gameObject.transform.Find("spine").Find("Text").GetComponent<Text>().DOText(agree_dialogue, 0.5f);
            }
            else
            {
                TipsManager.instance.AddTips(ReadXml.GetString("FaceReward_Fail"), 1);
                gameObject.transform.parent.parent.gameObject.transform.Find("spine").Find("Text").GetComponent<Text>().text = string.Empty;
                gameObject.transform.parent.parent.gameObject.transform.Find("spine").Find("Text").GetComponent<Text>().DOText(refuse_dialogue, 0.5f);
            }
        }
        else
        {
            // Not enough Face: no attempt is spent, and a fixed explanation is typed instead of
            // either dialogue.
            TipsManager.instance.AddTips(ReadXml.GetString("FaceReward_FaceNotEnough"), 1);
            gameObject.transform.parent.parent.gameObject.transform.Find("spine").Find("Text").GetComponent<Text>().text = string.Empty;
            gameObject.transform.parent.parent.gameObject.transform.Find("spine").Find("Text").GetComponent<Text>().DOText(ReadXml.GetString("FaceReward_FaceNotEnoughDesc"), 0.5f, false);
        }
        // This item is redrawn first, then the manager re-points and redraws all three items and
        // the counter.
        refresh();
        facereward_manager.InstanceFacerewardManager.refresh();
    }
    // Use this for initialization
    void Start()
    {
        refresh();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
