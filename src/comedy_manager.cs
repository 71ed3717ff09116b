/*
 * Decides which story events from the comedy table become available at the end of each week. Start
 * registers the static instance and loads the table. ComedyList turns the table's rows into comedy
 * objects on first access and caches them. week_end runs every cached event through
 * is_comedy_condition, which rejects events already recorded or queued and then requires each
 * nonzero requirement to hold against player, record, skill, girl and platform state. Each passing
 * event with a chat id is handed to action_manager as a button and reported as an analytics design
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
public class comedy_manager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component has started.
    /// </summary>
    public static comedy_manager instanceManager;
    public XmlList Document;
    private List<comedy> comedyList;
    /// <summary>
    /// Built lazily from Document on the first get, so Document must be loaded before then. A set
    /// replaces the cache, and the list is rebuilt from Document only if null is assigned.
    /// </summary>
    public List<comedy> ComedyList
    {
        get
        {
            if (comedyList == null)
            {
                comedyList = new List<comedy>();
                foreach (KeyValuePair<int, XmlData> pair in Document.value)
                {
                    comedyList.Add(CreateComedy(pair.Key, pair.Value));
                }
            }
            return comedyList;
        }
        set
        {
            comedyList = value;
        }
    }

    /// <summary>
    /// Maps one table row to a comedy, keeping the row key as id and reading each listed column by
    /// name as an integer.
    /// </summary>
    public comedy CreateComedy(int id, XmlData data)
    {
        return new comedy()
        {
            id = id,
            generation = data.GetInt("generation"),
            generationMax= data.GetInt("generation_max"),
            round_min = data.GetInt("round_min"),
            round_max = data.GetInt("round_max"),
            uncontain_id = data.GetInt("uncontain_id"),
            contain_id = data.GetInt("contain_id"),
            contain_skill = data.GetInt("contain_skill"),
            contain_status = data.GetInt("contain_status"),
            love1001 = data.GetInt("love1001"),
            love1002 = data.GetInt("love1002"),
            love1003 = data.GetInt("love1003"),
            love1004 = data.GetInt("love1004"),
            love1005 = data.GetInt("love1005"),
            love1006 = data.GetInt("love1006"),
            love1007 = data.GetInt("love1007"),
            shadow = data.GetInt("shadow"),
            chat_id = data.GetInt("chat_id"),
            chat_type_id = data.GetInt("chat_type_id"),
            isWegameDlc = data.GetInt("is_wegame_dlc"),
            sex = data.GetInt("sex"),
        };
    }

    /// <summary>
    /// Events that pass every check but have a chat_id of 0 are neither added nor reported here.
    /// </summary>
    public void week_end()
    {
        print(player_data.Instance.Round_current);
        foreach (comedy myComedy in ComedyList)
        {
            if (is_comedy_condition(myComedy))
            {
                print("comedy is true   "+myComedy);
                if (myComedy.chat_id!=0)//如果有聊天信息 主动添加相应的key  玩家没 点的话访问不到
                {

                    action_manager.Instance.add_button_comedy(myComedy.id);
                    //事件分析
                    GameAnalytics.NewDesignEvent(begin_analytic.ComedyOpen + myComedy.id);
                }                
            }
        }
    }

    /// <summary>
    /// Returns true only when every gate passes; gates are checked in order and the first failure
    /// returns false. An event already in the record's comedy list or already queued in
    /// action_manager never passes again. A zero in a requirement column skips that check.
    /// Otherwise the round must lie between round_min and round_max inclusive, and the generation
    /// between generation and generationMax inclusive. For example, round_min 3 and round_max 5
    /// accept only rounds 3, 4 and 5.
    /// </summary>
    public bool is_comedy_condition(comedy myComedy)
    {
        if (record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(myComedy.id) || action_manager
        .Instance.ComedyList.Contains(myComedy.id)) { return false; }

        if (player_data.Instance.Round_current >= myComedy.round_min)
        {
            if (player_data.Instance.Round_current <= myComedy.round_max)
            {
                // contain_id names an event that must already be in the record; uncontain_id below
                // names one that must not be.
                if (myComedy.contain_id == 0 || record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(myComedy.contain_id))
                {
                    if (player_data.Instance.Generations >= myComedy.generation)
                    {
                        if (player_data.Instance.Generations <= myComedy.generationMax)
                        {
                            if (myComedy.uncontain_id == 0 || !record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(myComedy.uncontain_id))
                            {
                                if (myComedy.contain_skill == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(myComedy.contain_skill))
                                {
                                    if (myComedy.contain_status == 0 || player_data.Instance.status.Contains(myComedy.contain_status))
                                    {
                                        // Each love value is a minimum checked against the girl
                                        // dictionary entry under the matching key. For example,
                                        // love1003 set to 40 needs the value stored for key 1003
                                        // to be at least 40.
                                        if (myComedy.love1001 == 0 || girlmanager.InstanceGirlmanager.GirlsDictionary[1001] >= myComedy.love1001)
                                        {
                                            if (myComedy.love1002 == 0 || girlmanager.InstanceGirlmanager.GirlsDictionary[1002] >= myComedy.love1002)
                                            {
                                                if (myComedy.love1003 == 0 || girlmanager.InstanceGirlmanager.GirlsDictionary[1003] >= myComedy.love1003)
                                                {
                                                    if (myComedy.love1004 == 0 || girlmanager.InstanceGirlmanager.GirlsDictionary[1004] >= myComedy.love1004)
                                                    {
                                                        if (myComedy.love1005 == 0 || girlmanager.InstanceGirlmanager.GirlsDictionary[1005] >= myComedy.love1005)
                                                        {
                                                            if (myComedy.love1006 == 0 || girlmanager.InstanceGirlmanager.GirlsDictionary[1006] >= myComedy.love1006)
                                                            {
                                                                if (myComedy.love1007 == 0 || girlmanager.InstanceGirlmanager.GirlsDictionary[1007] >= myComedy.love1007)
                                                                {
                                                                    // shadow is a minimum for the player's Shadow value.
                                                                    if (myComedy.shadow == 0 || player_data.Instance.Shadow >= myComedy.shadow)
                                                                    {
                                                                        // A DLC event also needs the wegame instance to
                                                                        // exist and have its wegameDlc flag set.
                                                                        if (myComedy.isWegameDlc == 0 || (wegame.Instance && wegame.Instance.wegameDlc))
                                                                        {
                                                                            //如果表ID与面板性别相同则启动
                                                                            if (myComedy.sex == 0|| myComedy.sex == record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
                                                                            {
                                                                                return true;
                                                                            }                                                                            

                                                                        }

                                                                    }

                                                                }

                                                            }

                                                        }

                                                    }

                                                }

                                            }

                                        }

                                    }

                                }

                            }

                        }
                    }
                }
               
            }
        }
        return false;
    }



    // Start is called before the first frame update
    void Start()
    {
        // Start, not Awake, sets the instance and loads the table, so other components calling in
        // from their own Awake find instanceManager null and Document unloaded.
        instanceManager = this;
        Document = ReadXml.GetList("comedy");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
