using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of the planner's list. Its child "choose" is lit while its process is the one whose
/// details the planner shows.
/// </summary>
public class plan_choose : MonoBehaviour
{
    public int id;

    /// <summary>
    /// The stats a process raises or lowers, e.g. "IQ +3  Memory +1".
    /// </summary>
    public static string textvalue(int id)
    {
        return effect_text(id, "IQ", "EQ", "imagination", "memory", "stamination", "charm", "confidence", "wisdom", "potentiality", "money");
    }

    /// <summary>
    /// What a process does to pressure and to the parents' satisfaction.
    /// </summary>
    public static string textvalue2(int id)
    {
        return effect_text(id, "pressure", "parentdream");
    }

    /// <summary>
    /// The non-zero columns of the process's effect row, each with its StringUI name: the keys are
    /// the column names with a capital first letter, PocketMoney for money.
    /// </summary>
    static string effect_text(int id, params string[] columns)
    {
        XmlData effect = ReadXml.GetData("player_effect", ReadXml.GetData("lifeprocess", id).GetInt("effect"));
        List<string> parts = new List<string>();
        foreach (string column in columns)
        {
            int value = effect.GetInt(column);
            if (value != 0)
            {
                string key = column == "money" ? "PocketMoney" : char.ToUpper(column[0]) + column.Substring(1);
                parts.Add(ReadXml.GetString(key) + (value > 0 ? " +" : " ") + value);
            }
        }
        return string.Join("  ", parts);
    }

    void choose(keyValueUpdate kv)
    {
        transform.Find("choose").gameObject.SetActive(id == Panel_plan.InstancePanelPlan.current_id);
    }

    void Start()
    {
        MessageCenter.AddMsgListener(Message_type.show_plan_choose, choose);
        choose(null);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener(Message_type.show_plan_choose, choose);
    }
}
