/*
 * Holds one activity's settings, read from the "activity" table by id, and applies it on use.
 * create_data fills the fields, names the GameObject after the id and writes the name and
 * description into its child Text components, which is how the item managers later find the entry
 * to remove. activity_use spends the required points from player_data and applies the effect, or
 * posts a message to the emailbox when points are short.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class activity : MonoBehaviour
{
    /// <summary>
    /// ID
    /// </summary>
    public int id;

    /// <summary>
    /// Name
    /// </summary>
    public string activity_name;

    /// <summary>
    /// 等级
    /// </summary>
    public int level;

    /// <summary>
    /// 类型
    /// </summary>
    public int type;

    /// <summary>
    /// 需要相关
    /// </summary>
    public int need_family;

    /// <summary>
    /// 关闭周数
    /// </summary>
    public int close_week;

    /// <summary>
    /// 所需个性点数
    /// </summary>
    public int need_potentiality;

    /// <summary>
    /// 解决效果
    /// </summary>
    public int effectid;
    /// <summary>
    /// 描述
    /// </summary>
    public string desc;

    public int open_effectid;
    public int close_effectid;

    /// <summary>
    /// 创建活动
    /// </summary>
    /// <param name="activity_id"></param>
    public static activity create(int activity_id)
    {
        activity activity = new activity();
        InitData(activity, activity_id);
        return activity;

    }

    /// <summary>
    /// Fetches the row once and copies each column, looked up by key, into its field.
    /// </summary>
    static void InitData(activity mActivity, int activity_id)
    {
        var data = ReadXml.GetData("activity", activity_id);

        mActivity.id = activity_id;
        mActivity.activity_name = data.GetString("name");
        mActivity.level = data.GetInt("level");
        mActivity.type = data.GetInt("type");
        mActivity.need_family = data.GetInt("need_family");
        mActivity.close_week = data.GetInt("close_week");
        mActivity.need_potentiality = data.GetInt("need_potentiality");
        mActivity.effectid = data.GetInt("effectid");
        mActivity.desc = data.GetString("desc");
        mActivity.open_effectid = data.GetInt("open_effectid");
        mActivity.close_effectid = data.GetInt("close_effectid");
    }

    public void create_data(int activity_id)
    {
        InitData(this, activity_id);

        // The id as the object name is what remove_item in the item managers searches for with
        // Find.
        gameObject.name = activity_id.ToString();
        gameObject.transform.Find("name").GetComponent<Text>().text = activity_name;
        gameObject.transform.Find("desc").GetComponent<Text>().text = desc;

    }

    /// <summary>
    /// 使用活动
    /// </summary>
    public void activity_use()
    {
        //判断个性点数是否足够使用
        if (need_potentiality <= player_data.Instance.Potentiality)
        {
            // Equal amounts pass: needing 5 with 5 available leaves 0 and still applies the
            // effect, while needing 6 with 5 only sends the not-enough message.
            player_data.Instance.Potentiality -= need_potentiality;
            effect_data.Instance.Effect(effectid, false, null);
        }
        else
        {
            emailbox.InstanceEmailbox.Addemail( ReadXml.GetString("Potentiality_NotEnough"));
        }
    }



    void start()
    {



    }

}
