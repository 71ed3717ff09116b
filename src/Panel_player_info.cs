/*
 * Builds a player profile popup on demand: clicking the personal info button instantiates the
 * panel prefab, then fills it from player_data, record_manager, skill_manager and ReadXml text
 * tables. create_panel must run before showvalue, because showvalue and the paging methods all
 * write into PanelGameObject, the most recently created panel. The advice texts collected in
 * showvalue are paged by next and back, which share the index field and redraw through show. The
 * family record prefab is loaded once in Awake and instantiated from a button on each new panel.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Panel_player_info : MonoBehaviour
{

    public GameObject ButtonGameObject;//按钮
    public GameObject PanelGameObject;//面板
    public GameObject PrefabGameObject;//面板预制
    /// <summary>
    /// Indexed by playerSex minus one, so playerSex 1 picks the boy map and 2 the girl map.
    /// </summary>
    string[] sexSpritePath = { "UI/trick/TrickMap_Boy", "UI/trick/TrickMap_Girl" };

    private GameObject panel_FamilyRecord;

    /// <summary>
    /// String-keyed images from the current panel, rebuilt on every create_panel; showvalue sets
    /// the sprite of the "Sex" entry.
    /// </summary>
    private Dictionary<string, Image> mImages;

    void Awake()
    {
        panel_FamilyRecord = Resources.Load("UI/family/Panel_FamilyRecord") as GameObject;
    }
    void Start()
    {
        ButtonGameObject = gameObject.transform.Find("personal_info_button").gameObject;//获取按钮
        // Each click builds a new panel, so the listeners added in showvalue attach to that panel
        // only.
        ButtonGameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            create_panel();//生成
            showvalue();//赋值
        });
    }
    //创建面板
    public void create_panel()
    {
        //生成面板

        GameObject panel = Instantiate(PrefabGameObject, new Vector3(0, 0.0f, -2), Quaternion.identity, gameObject.transform);//新生成面板
        PanelGameObject = panel;
        // The listener captures its own panel, so with a second panel open, close still destroys
        // the panel it belongs to.
        PanelGameObject.transform.Find("close").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameObject.Destroy(panel);
        });
        mImages = UI.GetImage(PanelGameObject.transform);
        lib_ui.open_panel(PanelGameObject, true);
    }
    //赋值
    public void showvalue()
    {
        //**********家庭名字*****
        //       家族世代
        PanelGameObject.transform.Find("family_name").GetComponent<Text>().text = record_manager.InstanceManagerRecord.CurrentRecord.Name + string.Format(ReadXml.GetString("PlayerInfo_Generation"), player_data.Instance.Generations);

        //***********主角**************

        PanelGameObject.transform.Find("name").GetComponent<Text>().text = player_data.Instance.self_name;
        PanelGameObject.transform.Find("age").GetComponent<Text>().text = player_data.Instance.age + ReadXml.GetString("Age");
        // The fill shrinks as the shadow value grows in either sign: Shadow -30 gives (100 - 30) /
        // 100 = 0.7.
        PanelGameObject.transform.Find("shadow/fill/Image").GetComponent<Image>().fillAmount = (100f - Mathf.Abs(player_data.Instance.Shadow)) / 100f;//阴影值
        PanelGameObject.transform.Find("shadow/Text").GetComponent<Text>().text = string.Format(ReadXml.GetString("PlayerInfo_Shadow"), Mathf.Abs(player_data.Instance.Shadow));

        //学校
        PanelGameObject.transform.Find("school").GetComponent<Text>().text = player_data.Instance.school;
        //成长表：0~3、4~9、10~12、13~15、16+
        string[] head_imgs = new string[6] { "head1", "head3", "head7", "head10", "head13", "head16" };
        // Stays head1 unless the loop below finds a matching round range.
        string img = head_imgs[0];
        // Walks consecutive pairs of GrowSort stages; a round inside [GrowRounds of stage i,
        // GrowRounds of stage i+1) picks head_imgs[i + 1], so a match at i = 1 gives "head7".
        for (int i = 0; i < player_data.GrowSort.Length - 1; ++i)
        {
            if (player_data.Instance.Round_current >= player_data.GrowRounds[player_data.GrowSort[i]] && player_data.Instance.Round_current < player_data.GrowRounds[player_data.GrowSort[i + 1]])
            {
                img = head_imgs[i + 1];
                break;
            }
        }
        // Girl records append "_girl" to the chosen name, e.g. "head7_girl".
        if (!record_manager.InstanceManagerRecord.IsBoy())
        {
            img += "_girl";
        }
        PanelGameObject.transform.Find("head").GetComponent<Image>().sprite = Resources.Load("UI/player_info/" + img, typeof(Sprite)) as Sprite;


        //主角性格
        string status = string.Empty;
        // With no personality ids, a single default trait text is shown instead of a list.
        if (player_data.Instance.status.Count == 0)
        {
            status = ReadXml.GetString("PlayerInfo_Naivete");
        }
        else
        {
            // Each name is followed by a trailing space.
            foreach (int personalityid in player_data.Instance.status)
            {
                status += ReadXml.GetData("status", personalityid).GetString("name") + " ";
            }
        }
        PanelGameObject.transform.Find("shadow").Find("status").GetComponent<Text>().text = status;

        //**********主角好友**************
        // 朋友字典 由大到小排序
        var friendlistdic = from s in player_data.Instance.FriendlistDictionary orderby s.Value descending select s;

        //循环显示3个主角好友

        for (int i = 1; i <= 3; i++)
        {
            // Takes the three highest-valued friends in order; slot i of the "friend" node gets
            // the i-th entry, and ToList re-runs the ordered query on each pass.
            string friendname = ReadXml.GetData("friend", friendlistdic.ToList()[i - 1].Key).GetString("name");
            PanelGameObject.transform.Find("friend").Find(i.ToString()).GetComponent<Text>().text = friendname;
        }
        //**********主角父母**************
        //职业
        string parentnamestr = player_data.Instance.father_name != string.Empty ? ReadXml.GetString("Father") + "：" + player_data.Instance.father_name : ReadXml.GetString("Mother") + "：" + player_data.Instance.mother_name;
        // Shows the father when father_name is non-empty, otherwise the mother.
        PanelGameObject.transform.Find("parent").Find("name").GetComponent<Text>().text = parentnamestr;
        // The job row is the "ending" entry whose job_id equals father_job; its name and
        // pocket_money fill a single line.
        int endingNum = ReadXml.GetID("ending", "job_id", player_data.Instance.father_job.ToString());
        PanelGameObject.transform.Find("parent/job").GetComponent<Text>().text = ReadXml.GetString("PlayerInfo_Job") + ReadXml.GetData("ending", endingNum).GetString("name") + string.Format(ReadXml.GetString("PlayerInfo_Money"), ReadXml.GetData("ending", endingNum).GetString("pocket_money"));

        string parent_status = ReadXml.GetString("PlayerInfo_Feature");//父母特性
        foreach (int personalityid in player_data.Instance.father_status)
        {
            parent_status += ReadXml.GetData("status", personalityid).GetString("name") + " ";
        }
        // The feature label is always kept; with no father traits the enigmatic text is appended
        // after it.
        if (player_data.Instance.father_status.Count == 0)
        {
            parent_status += ReadXml.GetString("PlayerInfo_Enigmatic");
        }

        PanelGameObject.transform.Find("parent").Find("status").GetComponent<Text>().text = parent_status;

        //特长（取数值最高的3科 和 优秀才艺 和 其他技能提示）

        List<string> suggestList = new List<string>();//提示显示列表
        //三科
        if (skill_manager.InstanceManager.LearnedDictionary.ContainsKey(8030001) || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(8040001) || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(8050001))
        {
            // Filled only once one of the three subject skill ids is learned. The scores are
            // ranked from highest to lowest, e.g. chinese 80, english 60, math 90 makes Math good
            // and English weak.
            var dictionary = new Dictionary<string, int>();
            dictionary.Add(ReadXml.GetString("Chinese"), player_data.Instance.chinese);
            dictionary.Add(ReadXml.GetString("English"), player_data.Instance.english);
            dictionary.Add(ReadXml.GetString("Math"), player_data.Instance.math);
            //主角科目数组（从大到小）
            var mainlist = from s in dictionary orderby s.Value descending select s;
            print(mainlist.ToList()[0].Key);

            suggestList.Add(mainlist.ToList()[0].Key + ReadXml.GetString("PlayerInfo_Good"));
            // Index 2 is the lowest of the three scores.
            suggestList.Add(mainlist.ToList()[2].Key + ReadXml.GetString("PlayerInfo_Weak"));
        }
        //才艺
        if (skill_manager.InstanceManager.LearnedDictionary.ContainsKey(8060001) || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(8070001))
        {
            // Equal scores count as science.
            if (player_data.Instance.science >= player_data.Instance.Liberalarts)
            {
                suggestList.Add(ReadXml.GetString("PlayerInfo_ScienceGood"));
            }
            else
            {
                suggestList.Add(ReadXml.GetString("PlayerInfo_ArtsGood"));
            }
        }

        //其他技能提示
        foreach (KeyValuePair<int, skill> sk in skill_manager.InstanceManager.UnlockDictionary)
        {
            // One hint per skill in UnlockDictionary, taken from its unlock_suggest column.
            suggestList.Add(ReadXml.GetData("skill", sk.Key).GetString("unlock_suggest"));
        }


        // Guarantees at least one entry, so show can always read index 0.
        if (suggestList.Count == 0)
        {
            suggestList.Add(ReadXml.GetString("PlayerInfo_NoAdvise"));
        }
        // index is shared with next and back, so it is reset for this new list.
        index = 0;//把index设置为0
        show(suggestList, index);//显示建议
        //下一个
        PanelGameObject.transform.Find("develop").Find("next").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The lambdas capture this panel's suggestList, so paging stays on the list built
            // here.
            next(suggestList);
        });
        //上一个
        PanelGameObject.transform.Find("develop").Find("back").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            back(suggestList);
        });

        //角色信息（资料展示）
        PanelGameObject.transform.Find("Button_FamilyRecord").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Spawned under the UIManager canvas rather than this panel, so it stays when the
            // panel is closed.
            Instantiate(panel_FamilyRecord, UIManager.instance.Canvas_transform);
        });
        mImages["Sex"].sprite = Resources.Load(sexSpritePath[record_manager.InstanceManagerRecord.CurrentRecord.playerSex - 1], typeof(Sprite)) as Sprite;
    }
    //显示设定的建议
    public void show(List<string> myList, int index)
    {
        // Writes the hint and a 1-based counter: index 0 of 3 entries shows "1/3".
        PanelGameObject.transform.Find("develop").Find("desc").GetComponent<Text>().text = myList[index];
        PanelGameObject.transform.Find("develop").Find("Text").GetComponent<Text>().text = (index + 1) + "/" + myList.Count;
    }
    //下一个
    public void next(List<string> myList)
    {
        // Wraps from the last entry to the first: with 3 entries, index 2 becomes 0.
        if (index == myList.Count - 1)
        {
            index = 0;
        }
        else
        {
            index += 1;
        }
        show(myList, index);
    }
    //上一个
    public void back(List<string> myList)
    {
        // Wraps from the first entry to the last: with 3 entries, index 0 becomes 2.
        if (index == 0)
        {
            index = myList.Count - 1;
        }
        else
        {
            index -= 1;
        }
        show(myList, index);
    }

    /// <summary>
    /// Position of the hint currently shown, relative to the list last passed to show.
    /// </summary>
    public int index;//序列号
}
