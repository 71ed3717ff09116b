/*
 * Keeps the learned tricks for the current record: LearnedTricks is built on first read from the
 * record's list of ids, trick_sort orders their ids by rank, and trick_delete drops expired
 * tricks, posts a message for each, re-sorts and broadcasts "trick_list_init". Start registers the
 * singleton and grants the starting trick early in a run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
/// <summary>
/// 技能系统，管理技能的获得、表现、等级、描述、和个人技能列表   
/// 能力在这里进行定义，但是实际在技能列表中的类型为能力，技能在trick类中进行具体他人能力的实现
/// 技能可以用emailbox显示相关文字，但是求职、能力等其他列表中的文字均需要在生成能力时候进行具体描述。
/// </summary>
public class trick_manager : MonoBehaviour
{
    public static trick_manager InstanceManager;
    //已学技能字典
    SerializableDictionary<int, trick> learnedTricks;
    //技能列表按等级排序后的ID
    public List<int> TricksrankInts;
    //技能详细面板
    public GameObject itemobj;
    //已学技能列表
    public GameObject ItemlistGameObject;
    public SerializableDictionary<int, trick> LearnedTricks
    {
        // Builds only while the backing field is null, so assigning null through the setter makes
        // the next read rebuild from CurrentRecord. An empty id list yields an empty dictionary.
        get
        {
            if (learnedTricks == null)
            {
                if (record_manager.InstanceManagerRecord.CurrentRecord.LearnedTrickList.Count != 0)
                {
                    learnedTricks = new SerializableDictionary<int, trick>();
                    foreach (int item in record_manager.InstanceManagerRecord.CurrentRecord.LearnedTrickList) {
                        learnedTricks.Add(item, trick.create(item));
                    }
                }
                else
                {
                    learnedTricks = new SerializableDictionary<int, trick>();
                }
            }
            return learnedTricks;
        }

        set
        {
            learnedTricks = value;
        }
    }
    //技能排序
    public void trick_sort()
    {

        // Highest rank first; for example ranks {5:2, 7:9, 9:4} give [7, 9, 5]. OrderBy is stable,
        // so equal ranks keep the dictionary's enumeration order.
        var resultNewDicDescending = from objDic in LearnedTricks orderby objDic.Value.rank descending select objDic;

        TricksrankInts = new List<int>();
        foreach (var item in resultNewDicDescending)
        {
            TricksrankInts.Add(item.Key);
        }
    }
    //技能删除，当前回合大于技能最大的回合时，技能不再存在
    public void trick_delete()
    {
        // Keys are collected first and removed after the loop, so the collection is not changed
        // while its Keys are being enumerated. A trick with maxround 4 is removed once
        // Round_current reaches 4.
        List<int> deleteTrickList = new List<int>();
        foreach (var item in LearnedTricks.Keys)
        {
            if (LearnedTricks[item].maxround <= player_data.Instance.Round_current)
            {
                print("LearnedTricks:" + LearnedTricks[item].id);
                deleteTrickList.Add(item);
                //技能失效面板
                emailbox.InstanceEmailbox.Addemail(LearnedTricks[item].name + ReadXml.GetString("Trick_CantWinFace"));
            }
        }
        foreach (var item in deleteTrickList)
        {
            LearnedTricks.Remove(item);
            print("LearnedTricks.Remove:" + item);
        }
        trick_sort();
        MessageCenter.sendMessage("trick_list_init", null);
    }
    //显示技能详细面板
    public void showcue()
    {
        itemobj.SetActive(true);
    }
    //关闭技能详细面板
    public void offcue()
    {

        itemobj.SetActive(false);
    }


    // Use this for initialization
    void Start()
    {

        InstanceManager = this;
        global_data.InstanceGlobalData.CheckTrickAchievement();
        int baseTrickId = record_manager.InstanceManagerRecord.IsBoy() ? DEF.BoyStartSkill : DEF.GirlStartSkill;
        // Given only before round 6: at round 5 a missing starting trick is added, at round 6 it
        // is not. It is also entered in RecordTrickDictionary as false when not already there.
        if (!LearnedTricks.ContainsKey(baseTrickId) && player_data.Instance.Round_current<6 )
        {
            LearnedTricks.Add(baseTrickId, trick.create(baseTrickId));
            if (!record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.ContainsKey(baseTrickId))
            {
                record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.Add(baseTrickId, false);
            }

        }

    }

    // Update is called once per frame
    void Update()
    {

    }

}
