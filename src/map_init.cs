/*
 * Builds and shows the list of naodong events a player works through, picking a SceneList prefab
 * for each list number and remembering that pick per save. Awake gathers the id pools and UI
 * references, and Start then loads the current record's saved picks, instantiates the first list
 * and wires the close button; set_naodonglist needs both to have run. Finishing a list runs
 * next_naodong_level, which raises stats and builds the next list through
 * change_normal_naodonglist, randomlist and MapsAdd. The per-record dictionaries are kept in two
 * files that GetMap, LoadMap, LoadType, SaveMap and RemoveMap read and rewrite together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Audio;
using System.Xml;

public class map_init : MonoBehaviour
{

    private static map_init instantce;
    public GameObject NaodongListGameObject;//需要加载的脑洞列表类型
    public GameObject naodong;//预制体，展示一个脑洞事件
    public GameObject currentNaodongListGameObject;
    public GameObject ButtonGameObject;
    public GameObject BgGameObject;
    int randomint = 1;
    List<int> idList;
    public List<GameObject> SceneList;
    public XmlDocument DocData;
    Text titleText;

    Text moodText;//玩家当前心情文本
    Sprite[] moodSprites;

    public Dictionary<int, List<int>> NaodongMaps; //当前存档的地图
    Dictionary<string, Dictionary<int, List<int>>> NaodongMapsList;//存储地图的字典

    /// <summary>
    /// Maps a list number (curDateListNum) to the SceneList index chosen for it, so a list number
    /// reopens with the same prefab.
    /// </summary>
    Dictionary<int, int> ListType; //当前存档的地图种类(随机序列)
    /// <summary>
    /// Keyed by record name; ListType is the entry for the current record once loaded or saved.
    /// </summary>
    Dictionary<string, Dictionary<int, int>> ListTypes;//当前存档地图种类(随机序列)

    string saveMapPath; //存储地图路径
    string saveTypePath;//存储地图随机种类路径

    public int curDateListNum { get; set; }//当前脑洞事件条序号元数据,和地图对应。
    public GameObject mood { get; set; }
    public static List<List<int>> idLists { get; private set; }
    public static map_init Instantce
    {
        get
        {
            // On first access the getter finds the scene instance and loads its maps before
            // returning it, so callers that run before Start still get loaded dictionaries.
            if (instantce == null)
            {
                instantce = FindObjectOfType<map_init>();
                instantce.GetMap();
            }

            return instantce;
        }
        set { instantce = value; }
    }

    public static List<int> IdList { get; private set; }

    //随机脑洞列表。
    public void randomlist()
    {
        // Reuses the index stored for this list number, otherwise draws a new one; the int
        // overload of Random.Range excludes its upper bound, so with 4 scenes the result is 0 to
        // 3.
        if (ListType.ContainsKey(curDateListNum))
        {
            randomint = ListType[curDateListNum];
        }
        else
        {
            randomint = UnityEngine.Random.Range(0, SceneList.Count);
        }

        NaodongListGameObject = SceneList[randomint];

    }

    //当脑洞列表全部完成活跑了
    public void next_naodong_level()
    {
        // Remembers whether the list was visible, because change_normal_naodonglist always ends by
        // hiding it; the flag restores the earlier state afterwards.
        var activeTag = currentNaodongListGameObject.activeSelf? 1 : 0;

        player_data.Instance.naodong_level++;
        change_normal_naodonglist();
        player_data.Instance.Potentiality += 50;
        MessageCenter.sendMessage("refresh_ui_data", null);
        player_data.Instance.naodong_add_value += 0.03f;

        if (activeTag == 1)
        {
            set_naodonglist(true);
        }
        else
        {
            set_naodonglist(false);
        }

    }
    //更换当前脑洞列表
    public void change_listOfNaodong()
    {
        print(" 根据日期更换情况实际情况，将naodonglist更换");

        if (player_data.Instance.Round_current%1 == 0)
        {
            // Drops the current record's lists and picks and saves that, then sets the counter to
            // 0 so that next_naodong_level, which increments it, starts the new level at list
            // number 1.
            NaodongMaps.Clear();
            ListType.Clear();
            SaveMap();
            curDateListNum = 0;
            next_naodong_level();
        }

        set_naodonglist(false);
    }

    //正常脑洞情况
    public void change_normal_naodonglist()
    {
        curDateListNum += 1;

        set_naodonglist(true);

        print(" set_naodonglist(true=================);");
        // Runs before Instantiate, so only the old list instances are destroyed, never the one
        // created below.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            GameObject g = gameObject.transform.GetChild(i).gameObject;
            if (g.gameObject.tag == "naodonglist")
            {
                Destroy(g);
            }
        }
        randomlist();
        // Must follow randomlist, since MapsAdd stores the randomint that randomlist just set.
        MapsAdd();
        currentNaodongListGameObject = Instantiate(NaodongListGameObject, transform.position,
            Quaternion.identity, gameObject.transform);

        update_text();

        set_naodonglist(false);
    }
    //更新上方副本数和属性提高文字框内容
    public void update_text()
    {
        string text;

        //天赋增加
        if (player_data.Instance.naodong_add_value != 1)//如果不是1，说明有加成
        {
            text = string.Format(ReadXml.GetString("Naodong_PropertyAdd"), player_data.Instance.naodong_level,
                Mathf.CeilToInt(player_data.Instance.naodong_add_value * 100 - 100));
        }
        else
        {
            text = string.Format(ReadXml.GetString("Naodong_PropertyNone"), player_data.Instance.naodong_level);
        }

        titleText.text = text;

        //心情
        if (player_data.Instance.Round_current > week_player.mood_start_round)
        {
            mood.SetActive(true);
            refresh_mood();//更新当前心情
        }
        else
        {
            mood.SetActive(false);
        }

    }
    public void refresh_mood()
    {
        moodText.text = ReadXml.GetString(player_data.Instance.moodStr[(int)player_data.Instance.CurrentMood]);

        // moodType values are 1-based: a value of 1 selects moodSprites[0], the sprite loaded from
        // bg/mood1_bg.
        mood.GetComponent<Image>().sprite = moodSprites[player_data.Instance.moodType[(int)player_data.Instance.CurrentMood] - 1];

        //添加文字
        EventTriggerListener.Get(mood).onEnter = p =>
        {
            var strDetail = ReadXml.GetString(player_data.Instance.moodDetailStr[(int)player_data.Instance.CurrentMood]);
            tips_property_manager.instance.panel_tips(strDetail, mood, 0, 0, 0, false);
        };

        EventTriggerListener.Get(mood).onExit = p =>
        {
            tips_property_manager.instance.remove_paneltips();
        };

    }
    void InitIDList()
    {
        idLists = new List<List<int>>();
        // Builds one pool per gap between adjacent DEF.NaodongLevel entries, so idLists has
        // NaodongLevel.Length - 1 entries and pool i-1 lines up with the gap checked in
        // idelist_change.
        for (int i = 1; i < DEF.NaodongLevel.Length; i++)
        {
            List<int> idList = new List<int>();
            foreach (var v in DEF.NaodongLevelID[i - 1])
            {
                idList.AddRange(ReadXml.GetIDList("naodong", "type", v.ToString()));
            }
            idLists.Add(idList);
        }

    }
    //根据副本等级不同，切换随机脑洞列表
    //通过副本等级查询需要刷新的脑洞ID列表
    public void idelist_change()
    {
        int naodong_level = player_data.Instance.naodong_level;//因为DEF类无法访问变量，所以重新存一遍
        IdList = new List<int>();

        //获取副本等级增加的所增加的ID区间
        for (int i = 1; i < DEF.NaodongLevel.Length; i++)
        {

            // Picks the pool whose half-open range (NaodongLevel[i-1], NaodongLevel[i]] holds the
            // level; for example, with bounds 0, 5, 10 a level of 7 matches i = 2 and takes
            // idLists[1]. A level in no range leaves IdList empty.
            if (naodong_level > DEF.NaodongLevel[i - 1]
                && naodong_level <= DEF.NaodongLevel[i])
            {
                IdList = idLists[i - 1];//--0，是将列表下标转为副本等级所在的区间下标，需要刷新的脑洞列表序号为下标+1（&区间转换，为了应对DEF的0占位）
                break;
            }
        }

    }
    //设置脑洞列表显示和背景与按钮的显示。
    public void set_naodonglist(bool value)
    {
        // Needs the list instance, bg and button set up by Start, and update_text needs the text
        // and mood references found in Awake.
        currentNaodongListGameObject.gameObject.SetActive(value);
        BgGameObject.gameObject.SetActive(value);
        ButtonGameObject.gameObject.SetActive(value);
        update_text();
    }

    void Awake()
    {
        InitIDList();
        titleText = transform.Find("bg/Text").GetComponent<Text>();
        mood = transform.Find("bg/Image_MoodBg").gameObject;
        moodText = mood.transform.Find("Text_Mood").GetComponent<Text>();

        moodSprites = new Sprite[3];
        for (int i = 0; i < 3; i++)
        {
            moodSprites[i] = Resources.Load("bg/mood" + (i + 1) + "_bg", typeof(Sprite)) as Sprite;
        }
    }

    void GetMap()
    {
        // Replaces all four dictionaries with new ones before loading, so every call rereads the
        // files; a missing file is created holding an empty dictionary.
        saveMapPath = Application.persistentDataPath + DEF.PATH_SAVE_NAODONG_MAP;
        saveTypePath = Application.persistentDataPath + DEF.PATH_SAVE_NAODONG_TYPE;
        NaodongMaps = new Dictionary<int, List<int>>();
        ListType = new Dictionary<int, int>();

        NaodongMapsList = new Dictionary<string, Dictionary<int, List<int>>>();
        ListTypes = new Dictionary<string, Dictionary<int, int>>();

        if (System.IO.File.Exists(saveMapPath))
        {
            //获取地图
            LoadMap();
        }
        else
        {
            IOHelper.SetData(saveMapPath, NaodongMapsList);
        }

        if (System.IO.File.Exists(saveTypePath))
        {
            //获取地图种类
            LoadType();
        }
        else
        {
            IOHelper.SetData(saveTypePath, ListTypes);
        }

    }

    void LoadMap()
    {
        try
        {
            NaodongMapsList =
                       (Dictionary<string, Dictionary<int, List<int>>>)
                       IOHelper.GetData(saveMapPath, typeof(Dictionary<string, Dictionary<int, List<int>>>)) ?? throw new System.IO.InvalidDataException("empty");

        }
        catch (Exception e)
        {
            // SaveMap writes the file anew, so the unreadable one is kept beside it.
            Debug.LogError("Unreadable " + saveMapPath + " kept as .bak: " + e.Message);
            System.IO.File.Copy(saveMapPath, saveMapPath + ".bak", true);
        }

        // After a failed load the empty dictionary from GetMap stays in use, and a record without
        // a saved entry keeps an empty NaodongMaps.
        if (record_manager.InstanceManagerRecord.CurrentRecord.Name != null &&
            NaodongMapsList.ContainsKey(record_manager.InstanceManagerRecord.CurrentRecord.Name))
        {
            // This holds the same dictionary object stored in NaodongMapsList, so later edits
            // change that entry directly.
            NaodongMaps = NaodongMapsList[record_manager.InstanceManagerRecord.CurrentRecord.Name];
        }
    }

    void LoadType()
    {
        try
        {
            ListTypes =
                       (Dictionary<string, Dictionary<int, int>>)
                       IOHelper.GetData(saveTypePath, typeof(Dictionary<string, Dictionary<int, int>>)) ?? throw new System.IO.InvalidDataException("empty");
        }
        catch (Exception e)
        {
            Debug.LogError("Unreadable " + saveTypePath + " kept as .bak: " + e.Message);
            System.IO.File.Copy(saveTypePath, saveTypePath + ".bak", true);
        }

        if (record_manager.InstanceManagerRecord.CurrentRecord.Name != null &&
            ListTypes.ContainsKey(record_manager.InstanceManagerRecord.CurrentRecord.Name))
        {
            ListType = ListTypes[record_manager.InstanceManagerRecord.CurrentRecord.Name];
        }
    }

    public void SaveMap()
    {
        // The record name is used as a dictionary key here, so it must not be null when saving.
        NaodongMapsList[record_manager.InstanceManagerRecord.CurrentRecord.Name] = NaodongMaps;
        ListTypes[record_manager.InstanceManagerRecord.CurrentRecord.Name] = ListType;
        IOHelper.SetData(saveMapPath, NaodongMapsList);
        IOHelper.SetData(saveTypePath, ListTypes);
    }

    void MapsAdd()
    {
        // Records the prefab index only the first time a list number is seen, so revisiting a
        // number keeps its first pick.
        if (!NaodongMaps.ContainsKey(curDateListNum))
        {
            NaodongMaps.Add(curDateListNum, new List<int>());
            ListType[curDateListNum] = randomint;
        }
    }

    public void RemoveMap(string name)
    {
        if (NaodongMapsList.ContainsKey(name))
        {
            NaodongMapsList.Remove(name);
            ListTypes.Remove(name);

        }
        // Both files are rewritten even when the name had no entry.
        IOHelper.SetData(saveMapPath, NaodongMapsList);
        IOHelper.SetData(saveTypePath, ListTypes);

    }

    void Start()
    {
        
        instantce = this;
        GetMap();
        // Start always begins at list number 1 and reads its stored pick, if any, from the data
        // GetMap just reloaded.
        curDateListNum = 1;
        // The ids of the current level, which otherwise are only picked when a round passes.
        idelist_change();

        if (ListType.ContainsKey(curDateListNum))
        {
            randomint = ListType[curDateListNum];
            NaodongListGameObject = SceneList[randomint];
        }
        else
        {
            // Without a stored pick, the prefab assigned in the inspector is kept and its position
            // in SceneList becomes the index that MapsAdd records below.
            randomint = SceneList.IndexOf(NaodongListGameObject);
        }

        List<int> idList = ReadXml.GetIDList("naodong", null, null);
        currentNaodongListGameObject = Instantiate(NaodongListGameObject, new Vector3(0, 0), Quaternion.identity, transform);
        ButtonGameObject = gameObject.transform.Find("Button").gameObject;

        //按钮回调，点击之后隐藏脑洞列表。
        ButtonGameObject.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            set_naodonglist(false);
        });

        BgGameObject = gameObject.transform.Find("bg").gameObject;

        set_naodonglist(false);
        
        // Adds list number 1 with its index to the in-memory maps; nothing is written to disk
        // until SaveMap runs.
        MapsAdd();

        print("重新start了一次");
    }

    void Update()
    {


    }


}
