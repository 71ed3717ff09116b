/*
 * Runs the tutorial overlays. A guide prefab is instantiated under this object with steps as
 * children named "0", "1" and so on; the start helpers hide them and reveal step 0 with a scale
 * tween, and next_point reveals the following step or destroys the panel when none is left.
 * current_panel and last_panel track the two latest panels. Start registers the singleton, opens
 * the first guide on generation 1 round 1 and subscribes receveguide to "refresh_ui_data", which
 * opens further guides once each behind is_guide_ flags; OnDestroy unsubscribes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class guide_manager : MonoBehaviour
{
    public GameObject guide_player;
    public GameObject guide_naodong;
    public GameObject guide_anpai_direct;
    public GameObject guide_anpai;
    public GameObject guide_lifeprocess;
    public GameObject guide_playerinfo_direct;
    public GameObject guide_playerinfo;
    public GameObject guide_skill;
    public GameObject guide_trick;
    public GameObject guide_facereward;
    public GameObject guide_fightchoose;
    public GameObject guide_parentdream;
    public GameObject TipsGameObject;
    static guide_manager instanceGuideManager;
    //余留高亮引导第一次
    public bool is_guide_player;
    public bool is_guide_naodong;
    public bool is_guide_anpaidirect;
    public bool is_guide_skill;
    public bool is_guide_trick;
    public bool is_guide_facereward;
    public bool is_guide_anpai;
    public bool is_guide_lifeprocess;
    public bool is_guide_playerinfo;
    public bool is_guide_parentdream;
    public bool is_guide_facefight;
    public bool is_guide_starshow;
    public bool is_guide_shop;
    //玩家选择后是否引导祝贺异性
    public bool is_guide_girl;
    //余留第一次
    public int current_index;
    /// <summary>
    /// current_count is the latest panel's childCount, used as its number of steps.
    /// </summary>
    public int current_count;

    GameObject current_panel;
    GameObject last_panel;

    /// <summary>
    /// Falls back to looking up the scene's instance when nothing is assigned yet; Start assigns
    /// it.
    /// </summary>
    public static guide_manager InstanceGuideManager { get { if (instanceGuideManager == null) { return instanceGuideManager = FindObjectOfType<guide_manager>(); } else { return instanceGuideManager; } } set => instanceGuideManager = value; }

    // Use this for initialization

    public void init()
    {
    }

    /// <summary>
    /// 顺序提示栏
    /// </summary>
    /// <param name="panelGameObject"></param>
    public void start_panel(GameObject panelGameObject)
    {
        // Placed at this object's position; the previous panel moves to last_panel without being
        // destroyed, so next_point keeps acting on it.
        GameObject newPanel = Instantiate(panelGameObject, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform);
        this.last_panel = current_panel;
        this.current_panel = newPanel;

        this.current_count = newPanel.transform.childCount;
        //禁用规划按钮
        transform.Find("plan_button").gameObject.SetActive(false);
        //设置新的规划按钮点击
        current_panel.transform.Find("0").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            add_task_guide();
        });
        //隐藏子对象
        for (int i = 0; i < current_count; i++)
        {
            newPanel.transform.Find(i.ToString()).gameObject.SetActive(false);
        }
        set_active(newPanel.transform.Find(0.ToString()).gameObject);
    }

    public void start_normal_panel(GameObject panelGameObject)
    {
        // Placed at z -2. Unlike start_panel, the previous panel is destroyed; once it is gone,
        // Unity's bool test on last_panel is false and next_point falls back to current_panel.
        GameObject newPanel = Instantiate(panelGameObject, new Vector3(0f, 0f, -2f), Quaternion.identity, this.gameObject.transform);
        this.last_panel = current_panel;
        if (last_panel)
            Destroy(last_panel);
        this.current_panel = newPanel;

        this.current_count = newPanel.transform.childCount;
        for (int i = 0; i < current_count; i++)
        {
            newPanel.transform.Find(i.ToString()).gameObject.SetActive(false);
        }
        set_active(newPanel.transform.Find(0.ToString()).gameObject);
    }

    /// <summary>
    /// guide 跳转主页面
    /// </summary>
    public void start_playerinfo_panel(GameObject panelGameObject)
    {
        GameObject newPanel = Instantiate(panelGameObject, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform);
        this.last_panel = current_panel;
        this.current_panel = newPanel;

        this.current_count = newPanel.transform.childCount;
        // Steps are not hidden or tweened here: step 0 gets its listeners at once, and its other
        // listener opens the playerinfo guide only once.
        Panel_GuideBase panelGuideBase = newPanel.transform.Find("0").GetComponent<Panel_GuideBase>();
        panelGuideBase.AddListener();
        panelGuideBase.AddOtherListener((go) =>
        {   
            if (!InstanceGuideManager.is_guide_playerinfo)
            {
                InstanceGuideManager.start_normal_panel(guide_playerinfo);
                InstanceGuideManager.is_guide_playerinfo = true;
            }
        });
    }

    public void next_point(int index)
    {
        // Prefers last_panel while it still exists. Index 2 reveals the child named "3", or
        // destroys the panel if there is no "3".
        GameObject parentGameObject = last_panel ? last_panel : current_panel;
        if (parentGameObject.transform.Find((index + 1).ToString()))
        {
            set_active(parentGameObject.transform.Find((index + 1).ToString()).gameObject);
        }
        else
        {
            Destroy(parentGameObject.gameObject);
        }
    }
    public void set_active(GameObject aGameObject)
    {
        // The cursor stays hidden during the 0.5 s scale to 1, and the step's Panel_GuideBase
        // listeners are attached only when the tween ends, so each step needs that component.
        aGameObject.SetActive(true);
        Cursor.visible = false;
        Tweener tweener = aGameObject.transform.DOScale(1f, 0.5f);
        tweener.OnComplete(() =>
        {
            Cursor.visible = true;
            aGameObject.GetComponent<Panel_GuideBase>().AddListener();
        });

    }
    public void add_task_guide()
    {
        // Task 1001 is added only once, and lifeprocess's open list is cleared with it; the
        // broadcast also reaches receveguide.
        if (!task_manager.InstancManager.TaskDictionary.ContainsKey(1001))
        {
            task_manager.InstancManager.add_task(1001, true);
            lifeprocess_manager.InstanceLifeprocessManager.Task_open_list.Clear();
        }
        MessageCenter.sendMessage("refresh_ui_data", null);
    }

    public void playerinfo_direct()
    {
        this.start_playerinfo_panel(guide_playerinfo_direct);
        print("444");
    }

    void Start()
    {

        InstanceGuideManager = this;
        if (player_data.Instance.Generations == 1 && player_data.Instance.Round_current == 1)
        {
            this.start_panel(guide_player);
            Instantiate(Resources.Load("UI/transition/Panel_transition_openeye"), new Vector3(0f, 0f, -2f), Quaternion.identity, this.gameObject.transform);
        }
        // Subscribing and then sending right away makes receveguide check the current state at
        // startup.
        MessageCenter.AddMsgListener("refresh_ui_data", receveguide);
        MessageCenter.sendMessage("refresh_ui_data", null);
    }
    /// <summary>
    /// Each guide is gated by its flag, so it opens at most once while this manager exists; the
    /// flags are plain fields.
    /// </summary>
    void receveguide(keyValueUpdate keyValue)
    {
        //潜力小于10
        if (player_data.Instance.Generations == 1 && player_data.Instance.Round_current == 1 && player_data.Instance.Potentiality < 10 && !is_guide_anpaidirect)
        {
            print("plan button");
            transform.Find("plan_button").gameObject.SetActive(true);
            this.start_normal_panel(guide_anpai_direct);
            is_guide_anpaidirect = true;
        }
        //家长梦想
        if (player_data.Instance.Generations == 1 && player_data.Instance.Round_current == 8 && !is_guide_parentdream)
        {
            this.start_normal_panel(guide_parentdream);
            is_guide_parentdream = true;
        }

    }
    public void guide_process()
    {
        if (player_data.Instance.Generations == 1 && player_data.Instance.Round_current == 2 && !is_guide_lifeprocess)
        {
            this.start_normal_panel(guide_lifeprocess);
            is_guide_lifeprocess = true;
        }
    }
    /// <summary>
    ///  1 skill 2 trick
    /// </summary>
    /// <param name="type"></param>
    public void guide_naodong_type(int type)
    {

    }

    public bool is_show_tips;
    public void show_tips()
    {
        // Shows the tip in rounds 2 to 6 only, and is_show_tips prevents overlaps: the tip fades
        // to alpha 1 over 2 s, then to 0.2 over 0.5 s, and is then destroyed and the flag cleared.
        if (player_data.Instance.Round_current <= 6 && player_data.Instance.Round_current != 1 && !is_show_tips)
        {
            is_show_tips = true;
            GameObject tipsGameObject = Instantiate(TipsGameObject, transform.parent.transform.position, Quaternion.identity, transform.parent.transform);
            tipsGameObject.GetComponent<Image>().DOFade(1, 2).OnComplete(() =>
            {
                tipsGameObject.GetComponent<Image>().DOFade(0.2f, 0.5f).OnComplete(() =>
                {
                    is_show_tips = false;
                    Destroy(tipsGameObject);
                });
            });
        }
    }
    private void OnDestroy()
    {
        // Without this, MessageCenter would keep calling receveguide on the destroyed manager.
        MessageCenter.RemoveMsgListener("refresh_ui_data", receveguide);
    }
}
