/*
 * Owns the face-reward feature for a single scene object. It runs the hover menu that expands to
 * show feature buttons, the red point that shows while attempts remain, the remaining attempt
 * count, and the ids already claimed. MyFacerewards lazily builds the current offer list through
 * loadreward. open_panel instantiates the panel and wires its buttons, and refresh pushes the
 * first three offers into the panel's three facereward items. Those items reach back through the
 * static InstanceFacerewardManager, which Start points at the scene instance while copying the
 * saved claimed ids. refresh and close find the panel by its instantiated name, so open_panel must
 * run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class facereward_manager : MonoBehaviour
{

    private int rewardTimes;


    /// <summary>
    /// Null until MyFacerewards is first read.
    /// </summary>
    private List<facereward> myFacerewards;
    public GameObject PanelGameObject;
    public GameObject PanelworkGameObject;
    public GameObject PanelothersGameObject;
    public GameObject ButtonGameObject;
    /// <summary>
    /// Null until Start runs; facereward.refresh and is_win read it through AlreadyIds.
    /// </summary>
    private List<int> alreadyIds;

    /// <summary>
    /// If nothing has been registered, the getter creates an instance with new. Start replaces it
    /// with the scene object.
    /// </summary>
    public static facereward_manager InstanceFacerewardManager
    {
        get
        {
            if (instanceFacerewardManager == null)
                instanceFacerewardManager = new facereward_manager();
            return instanceFacerewardManager;
        }
        set
        {
            instanceFacerewardManager = value;
        }
    }
    private static facereward_manager instanceFacerewardManager;
    public int RewardTimes
    {
        get
        {
            // Reloads from the saved record only while no instance is registered; afterwards the
            // field is the source of truth.
            if (instanceFacerewardManager == null)
                rewardTimes = record_manager.InstanceManagerRecord.CurrentRecord.RewardTimes;
            return rewardTimes;
        }

        set
        {
            // Every change re-evaluates the red point, so callers need not do it themselves.
            rewardTimes = value;
            SetRedPoint();
        }
    }
    public List<facereward> MyFacerewards
    {
        get
        {
            // The list is assigned before loadreward runs. loadreward reads MyFacerewards itself,
            // and the non-null field stops that read from loading again.
            if (myFacerewards == null)
            {
                myFacerewards = new List<facereward>();
                loadreward();
              showcount();

            }
            return myFacerewards;
        }

        set
        {
            myFacerewards = value;
        }
    }


    public List<int> AlreadyIds
    {
        get
        {
            return alreadyIds;
        }

        set
        {
            alreadyIds = value;
        }
    }

    Transform mFaceReward;
    RectTransform mFaceRewardRect;
    GameObject redPoint;
    void Awake()
    {
        mFaceReward = transform.Find("face_reward");
        mFaceRewardRect = mFaceReward.GetComponent<RectTransform>();

        redPoint = mFaceReward.Find("Button/RedPoint").gameObject;
        // Awake runs before Start registers the instance, so unless another instance is already
        // registered, RewardTimes here reads the saved record.
        SetRedPoint();

        // Hover enter and exit on the face_reward node expand and collapse the button menu.
        EventTriggerListener.Get(mFaceReward.gameObject).onEnter = new EventTriggerListener.VoidDelegate(enter_button);
        EventTriggerListener.Get(mFaceReward.gameObject).onExit = new EventTriggerListener.VoidDelegate(exit_button);
    }


    public void showcue()
    {
        if (RewardTimes > 0)
        {
            transform.Find("face_reward").gameObject.transform.Find("cue").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("face_reward").gameObject.transform.Find("cue").gameObject.SetActive(false);
        }
    }
    public void showcount()
    {
    }

    /// <summary>
    /// Picks rows whose age column equals the current week's reward_type, keeps those whose sex is
    /// 0 or the player's, and stops at three. refresh reads indexes 0 to 2, so fewer than three
    /// matches leaves it short.
    /// </summary>
    public void loadreward()
    {
        List<int> ids = ReadXml.GetIDList("faceReward", "age", ReadXml.GetData("week_data", player_data.Instance.Round_current).GetString("reward_type"));
        MyFacerewards.Clear();
        int len = 0;
        foreach (int id in ids)
        {
            facereward reward = facereward.create(id);
            if (reward.sex == 0 || reward.sex == record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
            {
                len++;
                MyFacerewards.Add(reward);
                if (len >= 3)
                    break;
            }
        }
       
    }

  
    public void open_panel(bool isshake = true)
    {
       
        // Unity names the copy "Panel_facereward(Clone)", which is the name close, refresh and
        // facereward.is_win look up.
        GameObject panel = Instantiate(PanelGameObject, transform.position, Quaternion.identity, transform);
        panel.transform.Find("main").Find("Button").transform.GetComponent<Button>().onClick.AddListener(() =>
        {
         InstanceFacerewardManager.close();
        }
        );
        lib_ui.open_panel(panel.transform.gameObject , isshake);
        // The work button appears from round 12. Its listeners are cleared before the
        // close-and-open handler is added.
        if (player_data.Instance.Round_current >= 12)
        {
            panel.transform.Find("Button_work").gameObject.SetActive(true);
            panel.transform.Find("Button_work").GetComponent<Button>().onClick.RemoveAllListeners();
            panel.transform.Find("Button_work").GetComponent<Button>().onClick.AddListener(() =>
            {
                InstanceFacerewardManager.close();
                GameObject workPanel = Instantiate(PanelworkGameObject, transform.position, Quaternion.identity, transform);

            }
        );
        }
        else
        {
            panel.transform.Find("Button_work").gameObject.SetActive(false);
        }
        // The other button stays hidden below round 99.
        if (player_data.Instance.Round_current >= 99)
        {
            panel.transform.Find("Button_other").transform.GetComponent<Button>().onClick.AddListener(() =>
            {
                InstanceFacerewardManager.close();
                GameObject othersPanel = Instantiate(PanelothersGameObject, transform.position, Quaternion.identity, transform);
            }
        );
        }
        else
        {
            panel.transform.Find("Button_other").gameObject.SetActive(false);
        }
        // Must run after Instantiate, since refresh finds the panel clone by name.
        refresh();
        // The guide runs only in the first generation on the opening round, and the flag stops it
        // repeating.
        if (player_data.Instance.Generations == 1 && player_data.Instance.Round_current ==player_data.facereward_open_round )
        {
            if (!guide_manager.InstanceGuideManager.is_guide_facereward)
            {
            guide_manager.InstanceGuideManager.start_normal_panel(guide_manager.InstanceGuideManager.guide_facereward);
            guide_manager.InstanceGuideManager.is_guide_facereward = true;
            }
        }
    }

    public void close()
    {
        // Transform.Find returns the first child with that name, so only one panel copy is removed
        // per call.
        Destroy(gameObject.transform.Find("Panel_facereward(Clone)").gameObject);
    }

    public void refresh()
    {
        GameObject item1 = transform.Find("Panel_facereward(Clone)").transform.Find("main").Find("item1").gameObject;
        GameObject item2 = transform.Find("Panel_facereward(Clone)").transform.Find("main").Find("item2").gameObject;
        GameObject item3 = transform.Find("Panel_facereward(Clone)").transform.Find("main").Find("item3").gameObject;
        // Each scene item is re-pointed at an offer id and redrawn; the panel's items are reused,
        // not the objects built in loadreward.
        item1.GetComponent<facereward>().create_data(MyFacerewards[0].id);
        item1.GetComponent<facereward>().refresh();
        item2.GetComponent<facereward>().create_data(MyFacerewards[1].id);
        item2.GetComponent<facereward>().refresh();
        item3.GetComponent<facereward>().create_data(MyFacerewards[2].id);
        item3.GetComponent<facereward>().refresh();
        transform.Find("Panel_facereward(Clone)").transform.Find("main").Find("reward_time").GetComponent<Text>().text = string.Format(ReadXml.GetString("FaceReward_Times"), RewardTimes);
        showcount();
    }


    /// <summary>
    /// Child 0 is kept and every later child is removed. DestroyImmediate is needed because Destroy
    /// is deferred to frame end, so childCount would never drop and the loop would not end.
    /// </summary>
    void ClearButtons()
    {
        //清除按钮上面的孩子物体
        while (mFaceReward.childCount > 1)
        {
            DestroyImmediate(mFaceReward.GetChild(1).gameObject);
        }
    }
    /// <summary>
    /// Returns null when the current round is below the unlock round, so callers must null-check.
    /// </summary>
    GameObject CreateButton(int round, string name, EventTriggerListener.VoidDelegate call)
    {
        //根据round创建一个按钮
        if (player_data.Instance.Round_current >= round)
        {
            GameObject button = Instantiate(ButtonGameObject, transform.position, Quaternion.identity, mFaceReward);
            button.transform.Find("Text").GetComponent<Text>().text = name;
            EventTriggerListener.Get(button).onClick = call;
            return button;
        }
        return null;
    }
    /// <summary>
    /// 设置红点显示
    /// 有次数则将 本红点 和红点孩子 显示出来
    /// </summary>
    public void SetRedPoint(GameObject childRed = null)
    {
        // The button red point and the optional child red point always share one state: shown
        // while any attempt remains.
        bool active = RewardTimes > 0;
        if (redPoint) redPoint.SetActive(active);
        if (childRed) childRed.SetActive(active);
    }
    /// <summary>
    /// 当鼠标进去时
    /// </summary>
    public void enter_button(GameObject gObject)
    {
        // The node grows to 270 high to fit the created buttons, and exit_button shrinks it back
        // to 90.
        mFaceRewardRect.sizeDelta = new Vector2(mFaceRewardRect.sizeDelta.x, 270f);
        ClearButtons();
        // The buttons are rebuilt on every hover, and only those whose round is reached appear.
        GameObject faceRewardButton = CreateButton(player_data.facereward_open_round, ReadXml.GetString("FaceReward"), (go) => { open_panel(); });
        CreateButton(player_data.work_open_round, ReadXml.GetString("Work"), (go) =>
        {
            GameObject workPanel = Instantiate(PanelworkGameObject, transform.position, Quaternion.identity, transform);
            lib_ui.open_panel(workPanel, true);

        });

        // A child red point exists only when the face-reward button was created.
        GameObject childRed = faceRewardButton != null ? faceRewardButton.transform.Find("RedPoint").gameObject : null;
        SetRedPoint(childRed);
    }
    /// <summary>
    /// 当鼠标离开时
    /// </summary>
    public void exit_button(GameObject go)
    {
        mFaceRewardRect.sizeDelta = new Vector2(mFaceRewardRect.sizeDelta.x, 90f);
        ClearButtons();

    }
    // Use this for initialization
    void Start()
    {
        // Sets the instance and makes the claimed ids a new list holding copies of the saved ids,
        // so later Adds do not touch the record's own list.
        AlreadyIds = new List<int>();
        showcount();
        InstanceFacerewardManager = this;
        alreadyIds = new List<int>();
        foreach (int i in record_manager.InstanceManagerRecord.CurrentRecord.AlreadyIds)
        {
            alreadyIds.Add(i);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
