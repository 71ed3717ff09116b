/*
 * Runs a merge puzzle over a row of nine point buttons held in ListGameObject. Three adjacent
 * points with the same id merge into one point with the next id, and removed points are refilled
 * at the end of the row; Update keeps the row at nine and, when no merge or solve is running,
 * checks merges and lights the answer buttons. Each of three questions needs a set of point ids,
 * and pressing a lit answer consumes those points, adds the Wisdom reward and draws a new
 * question. is_doing_conbine and onSolve keep merges and solves from overlapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using UnityEngine.Events;
using Spine.Unity;
using DG.Tweening;

public class panel_review : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start, so it points at the most recently started panel.
    /// </summary>
    public static panel_review InstancePanelReview;

    public GameObject ListGameObject;
    public GameObject PointGameObject;//圆点预制体
    public GameObject PointEffectGameObject;//圆点特效

    //题目
    public Text title_1;
    public Text title_2;
    public Text title_3;

    //需求图居按钮
    public GameObject need1;
    public GameObject need2;
    public GameObject need3;

    /// <summary>
    /// Parallel arrays indexed by question slot 0 to 2, filled in Awake from the children
    /// Button1..3, need1..3 and Title1..3.
    /// </summary>
    GameObject[] answers;
    GameObject[] needs;
    Text[] titles;

    public GameObject HelpGameObject;//帮助面板
    public bool is_doing_conbine = false;//正在合成

    bool onSolve = false;//正在解题

    Sprite buttonOn;
    Sprite buttonNormal;

    /// <summary>
    /// Required point ids as strings per slot; check_question consumes one point per entry, so a
    /// repeated id needs that many matching points.
    /// </summary>
    List<string>[] allNeeds;//所有问题解法

    void Awake()
    {
        buttonOn = Resources.Load("UI/review/review_button_on", typeof(Sprite)) as Sprite;
        buttonNormal = Resources.Load("UI/review/review_button_normal", typeof(Sprite)) as Sprite;
        answers = new GameObject[3];
        needs = new GameObject[3];
        titles = new Text[3];
        allNeeds = new List<string>[3];
        for (int i = 0; i < 3; ++i)
        {
            answers[i] = transform.Find("Button" + (i + 1)).gameObject;
            needs[i] = transform.Find("need" + (i + 1)).gameObject;
            titles[i] = transform.Find("Title" + (i + 1)).GetComponent<Text>();
            allNeeds[i] = new List<string>();
        }

    }
    public void init()
    {

        // Nine random points; each is set to half scale at once and then grown to full size over
        // 0.2 seconds.
        for (int i = 0; i < 9; ++i)
        {
            GameObject newpoint = Instantiate(PointGameObject, ListGameObject.transform.position, Quaternion.identity, ListGameObject.transform); // 生成一个数字块  
            newpoint.GetComponent<review_point>().random_create();

            newpoint.transform.DOScale(0.5f, 0).OnComplete(() =>
            {
                newpoint.transform.DOScale(1f, 0.2f);
            });
        }
        for (int i = 0; i < 3; ++i)
        {
            change_question(i);
        }

        // With Potentiality above 10 the close button starts chat 28001 instead of closing; at 10
        // or less it destroys the panel.
        gameObject.transform.Find("close").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (player_data.Instance.Potentiality > 10)
            {
                chat_manager.InstanceChatManager.start_chat(28001, 0, 0, null, null);
            }
            else
            {
                UnityEngine.GameObject.Destroy(gameObject);
            }
        });
    }

    //删除一个对象
    public void remove(GameObject obj, bool is_add = true)
    {
        // The index is read before Destroy; only points at positions 0 to 7 trigger a refill, and
        // only when is_add is true.
        int serialNum = obj.transform.GetSiblingIndex();//获取序列号

        UnityEngine.GameObject.Destroy(obj);

        if (serialNum < 8 && is_add)
        {
            add(10, true);
        }

    }

    //补充
    public void add(int value = 10, bool ischeck_conbine = false)
    {
        // Adds at most one point per call, and only while fewer than value children exist; Destroy
        // takes effect at the end of the frame, so a point just removed still counts here.
        if (ListGameObject.transform.childCount < value)
        {
            GameObject newpoint = Instantiate(PointGameObject, ListGameObject.transform.position, Quaternion.identity, ListGameObject.transform); // 生成一个数字块  
            newpoint.GetComponent<review_point>().random_create();
            // A merge check runs once the row is full again, which lets a refill chain into
            // further merges.
            if (ListGameObject.transform.childCount >= 9)
            {
                check_conbine();
            }

            newpoint.transform.DOScale(0.5f, 0).OnComplete(() =>
            {
                newpoint.transform.DOScale(1f, 0.2f);
            });
        }
    }

    //检查合成
    public void check_conbine()
    {
        if (is_doing_conbine)
        {
            return;
        }
        // Windows start at 0 to 6, so children i, i+1 and i+2 cover positions 0 to 8, and only the
        // first matching window merges per call. For example, ids 3,3,3 at children 2 to 4 make
        // child 2 id 4, while children 3 and 4 are removed and refilled.
        for (int i = 0; i < 7; ++i)
        {
            GameObject[] points = new GameObject[3];
            for (int j = 0; j < 3; ++j)
            {
                points[j] = ListGameObject.transform.GetChild(i + j).gameObject;
            }
            if (points[0].GetComponent<review_point>().id == points[1].GetComponent<review_point>().id && points[1].GetComponent<review_point>().id == points[2].GetComponent<review_point>().id)
            {
                // Point buttons stay disabled and the flag stays set until the scale-up step of
                // the sequence completes, so Update starts no second merge in the meantime.
                freeze_click();
                is_doing_conbine = true;
                Sequence my_sequence = DOTween.Sequence();
                my_sequence.Append(points[0].transform.DOShakeRotation(0.1f, new Vector3(0, 0, 120), 50, 90, true));

                my_sequence.Append(points[0].transform.DOScale(1.2f, 0.3f).OnComplete(() =>
                {
                    review_point rp = points[0].GetComponent<review_point>();
                    rp.init(points[0].GetComponent<review_point>().id + 1);
                    unfreeze_click();
                    points[0].transform.DOShakeRotation(1f, new Vector3(0, 0, 60), 10, 90, true);
                    is_doing_conbine = false;
                }));
                my_sequence.Append(points[0].transform.DOScale(1f, 0f));
                my_sequence.Play();
                points[1].transform.DOScale(1.2f, 0.3f);

                points[1].transform.DOShakeRotation(0.3f, new Vector3(0, 0, 60), 10, 90, true).OnComplete(() =>
                {
                    remove(points[1]);
                });
                points[2].transform.DOScale(1.2f, 0.3f);

                points[2].transform.DOShakeRotation(0.3f, new Vector3(0, 0, 60), 10, 90, true).OnComplete(() =>
                {
                    remove(points[2]);
                });
                break;
            }
        }


    }

    //冻结点击
    public void freeze_click()
    {
        for (int i = 0; i < ListGameObject.transform.childCount; ++i)
        {
            ListGameObject.transform.GetChild(i).gameObject.GetComponent<Button>().enabled = false;
        }
    }

    //解冻
    public void unfreeze_click()
    {
        for (int i = 0; i < ListGameObject.transform.childCount; ++i)
        {
            ListGameObject.transform.GetChild(i).gameObject.GetComponent<Button>().enabled = true;
        }
    }

    //改变题目
    public void change_question(int index)
    {
        int num = ReadXml.GetRandomID("review_question");
        XmlData data = ReadXml.GetData("review_question", num);//获取数据类

        titles[index].text = data.GetString("name") + "（" + ReadXml.GetString("Wisdom") + "：+" + data.GetString("reward") + "）";//根据基础属性名字得到中文名字

        syvenex_lib.clear_childs(needs[index]);
        allNeeds[index].Clear();
        for (int i = 1; i <= 4; ++i)
        {
            // A need column of 0 is an unused slot; each nonzero need adds a disabled preview
            // point and records its id string.
            if (data.GetInt("need_" + i) != 0)
            {
                GameObject point = Instantiate(PointGameObject, needs[index].transform);
                point.GetComponent<review_point>().init(int.Parse(data.GetString("need_" + i)));
                point.GetComponent<Button>().enabled = false;
                allNeeds[index].Add(data.GetString("need_" + i));
            }
        }
        answers[index].name = num.ToString();
        // Assigning onClick replaces the earlier handler, so only this question's data and index
        // are used. The sprite is buttonOn only when refresh_can_resolve found all needs present
        // in the row.
        EventTriggerListener.Get(answers[index]).onClick = (GameObject go) =>
        {
            if (go.GetComponent<Image>().sprite == buttonOn)
            {
                check_point(index);
                player_data.Instance.Wisdom += int.Parse(data.GetString("reward"));
                TipsManager.instance.AddTips(ReadXml.GetString("Review_GetWisdom") + data.GetString("reward"), 1);
                change_question(index);
                // Broadcast so refresh_ui_data listeners, such as the potential text and the
                // pressure bar, redraw.
                MessageCenter.sendMessage("refresh_ui_data", null);
            }
            else
            {
                TipsManager.instance.AddTips(ReadXml.GetString("Review_NotCondition"), 1);
            }
        };

    }

    //检查点对象有没有这个
    public void check_point(int index)
    {
        // onSolve pauses merge checks in Update during removal. Destroy is deferred to the end of
        // the frame, so child indexes stay valid through the loop, and each matched id is struck
        // from the needs once, so two needed 5s consume two points.
        onSolve = true;

        for (int i = 0; i < ListGameObject.transform.childCount; ++i)
        {
            string idstr = ListGameObject.transform.GetChild(i).GetComponent<review_point>().id.ToString();

            if (allNeeds[index].Contains(idstr))
            {
                allNeeds[index].Remove(idstr);
                remove(ListGameObject.transform.GetChild(i).gameObject);
            }
        }
        onSolve = false;
    }

    public void refresh_can_resolve()
    {
        for (int i = 0; i < 3; i++)
        {
            answers[i].GetComponent<Image>().sprite = check_question(i) ? buttonOn : buttonNormal;
        }
    }

    public void change_image(GameObject ansGameObject)
    {
        ansGameObject.GetComponent<Image>().sprite = check_question(int.Parse(ansGameObject.name)) ? buttonOn : buttonNormal;
    }

    //检查问题是否可以被解决
    public bool check_question(int index)
    {
        // Works on a copy of the row's ids so each need consumes one point: needs "5","5" with a
        // single 5 in the row return false.
        List<string> myList = new List<string>();
        review_point[] rps = ListGameObject.transform.GetComponentsInChildren<review_point>();
        foreach (review_point rp in rps)
        {
            myList.Add(rp.id.ToString());
        }

        for (int i = 0; i < allNeeds[index].Count; ++i)
        {
            if (myList.Contains(allNeeds[index][i]))
            {
                myList.Remove(allNeeds[index][i]);
            }
            else
            {
                return false;
            }
        }
        return true;

    }

    void Start()
    {
        InstancePanelReview = this;
        ListGameObject = gameObject.transform.Find("Panel").Find("list").gameObject;
        HelpGameObject = transform.Find("help").gameObject;
        // Moves the potential and wisdom panels above this one among their siblings.
        transform.parent.Find("panel_potential").SetAsLastSibling();
        transform.parent.Find("panel_wisdom").SetAsLastSibling();
        HelpGameObject.SetActive(false);
        transform.Find("Button_help").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            HelpGameObject.SetActive(true);
        });
        transform.Find("help").transform.Find("Button").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            HelpGameObject.SetActive(false);
        });
        //生成点
        init();

        // The change button works once: it redraws all three questions and then destroys itself.
        gameObject.transform.Find("change").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            for (int i = 0; i < 3; ++i)
            {
                change_question(i);
            }
            TipsManager.instance.AddTips(ReadXml.GetString("Review_ChangeQuestion"), 1);
            GameObject.Destroy(transform.Find("change").gameObject);
        });

        // Record marker 104 makes the guide panel appear only once per record.
        if (!record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(104))
        {
            record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(104);
            guide_manager.InstanceGuideManager.start_normal_panel(Resources.Load("UIpanel/Panel_guide_review") as GameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //补足空白点
        if (ListGameObject.transform.childCount < 9)
        {
            // Adds one point per frame until the row holds nine.
            add(10, false);
        }
        else
        {
            if (!is_doing_conbine && !onSolve)
            {
                check_conbine();
                refresh_can_resolve();
            }
            else
            {
                // While a merge or solve runs, all answers show as unavailable, so clicks give the
                // not-condition tip.
                for (int i = 0; i < 3; ++i)
                {
                    answers[i].GetComponent<Image>().sprite = buttonNormal;
                }
            }
        }
    }
}
