/*
 * Runs the planning screen where the player fills six slots with life processes. Start builds the
 * six slot items, binds the learn and amuse tabs, the sort dropdown and the clear, close and help
 * controls, then opens the learn tab. Each tab change or sort choice rebuilds the list through
 * processlist_sort, which also selects the first entry and shows its details. Clicking an entry
 * once shows its info, and clicking the same entry again writes it into the slot whose circle is
 * active. init_plan_item then moves the circle, recounts the filled slots and enables the start
 * button only when all six are filled.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Panel_plan : MonoBehaviour
{
    public GameObject list_plan;
    public List<Item_LifeProcess> items;
    /// <summary>
    /// Count of non-zero entries in the manager's plan array, recomputed by init_plan_item;
    /// add_plan refuses more once it reaches 6.
    /// </summary>
    public int currentIndex;
  
    public GameObject Panel_plan_learn;
    public GameObject Panel_plan_amuse;
    public GameObject item_learn;
    /// <summary>
    /// Copied from the saved plan_sort_index in Start; the sorting itself reads player_data.
    /// </summary>
    public int sort_index = 1;

    /// <summary>
    /// 1 selects the learn panel and its processes, 2 the amuse panel; it is compared against
    /// lifeprocess.Type.
    /// </summary>
    public int current_type = 1;


    public GameObject button_learn_gameobject;
    public GameObject button_amuse_gameobject;

    private static Panel_plan instancePanelPlan;

    public GameObject button_start;

    GameObject PanelhelpGameObject;
    GameObject help;

    /// <summary>
    /// 当前列表
    /// </summary>
    public List<lifeprocess> CurrentLifeprocesseslList;

    /// <summary>
    /// The process whose info is shown; a click on this same id adds it to the plan, and -1 makes
    /// the next click_id show info instead.
    /// </summary>
    public int current_id;

    public Text NameText;
    public Text DescText;
    public Text Desc2Text;
    public Text TypeText;
    public Image IconImage;
    public Button SelectButton;
    private GameObject item_lifeProcess;
    private GameObject hadTrick;

    /// <summary>
    /// Start sets this getter's result to the real component; before that, or once that planner
    /// is destroyed, reading it looks up a planner open in the scene (null when none is open).
    /// </summary>
    public static Panel_plan InstancePanelPlan
    {
        get
        {
            if (instancePanelPlan == null)
                instancePanelPlan = FindObjectOfType<Panel_plan>();
            return instancePanelPlan;
        }

        set
        {
            instancePanelPlan = value;
        }
    }

    /// <summary>
    /// 排序的枚举
    /// </summary>
    private enum SortType
    {
        All,//全部
        Recommend,//推荐
        IQ,//智力
        EQ,//情商
        Stamination,//体力
        Memory,//记忆
        Imagineation,//想象力
        Charm,//魅力
    }

    /// <summary>
    /// Ordered to match SortType, so a dropdown position doubles as the sort index; each entry is a
    /// text key passed to ReadXml.GetString.
    /// </summary>
    string[] sortNames = new string[] { "Plan_All", "Plan_Recommend", "Plan_IQ", "Plan_EQ", "Plan_Stamination", "Plan_Memory", "Plan_Imagineation", "Plan_Charm" };

    private GameObject amuseRedPoint;

    private DropdownGrid sort;

    void Awake()
    {
        // Awake only resolves child objects and the slot prefab; Start relies on these being set
        // before it runs.
        Panel_plan_learn = transform.Find("Panel_plan_learn").gameObject;
        Panel_plan_amuse = transform.Find("Panel_plan_amuse").gameObject;
        PanelhelpGameObject =transform.Find("plan_help").gameObject;
        help = transform.Find("help").gameObject;

        button_learn_gameobject = Panel_plan_learn.transform.Find("Button_learn").gameObject;
        button_amuse_gameobject = Panel_plan_amuse.transform.Find("Button_Amuse").gameObject;
        amuseRedPoint = button_amuse_gameobject.transform.Find("AmuseRedPoint").gameObject;

        sort = transform.Find("Sort").GetComponent<DropdownGrid>();
        // Prefab for the six plan slots created in Start.
        item_lifeProcess = Resources.Load("UI/panel_plan/Item_LifeProcess") as GameObject;
    }

    /// <summary>
    /// 改变学计划/玩耍的
    /// </summary>
    /// <param name="panelGameObject"></param>
    /// <param name="type"></param>
    public void change_panel(GameObject panelGameObject, int type)
    {
        // The panel argument is not read; current_type alone decides which panel refresh_panel
        // fills, and the saved sort index is applied again.
        current_type = type;

        refresh_panel(player_data.Instance.plan_sort_index);

    }

    /// <summary>
    ///刷新界面
    /// </summary>
    /// <param name="value"></param>
    public void refresh_panel(int value)
    {

        // The chosen sort is stored in player_data, so later tab changes and the next opening of
        // the planner reuse it.
        player_data.Instance.plan_sort_index = value;
       
        GameObject show_panel;

        if (current_type == 1)
            show_panel = Panel_plan_learn;
        else
            show_panel = Panel_plan_amuse;

        Transform content = show_panel.transform.Find("Panel").transform.Find("list").transform;
        int count = content.childCount;

        // Moving the shown panel to sibling index 5 changes its draw order among its siblings, so
        // the chosen tab renders over the other.
        show_panel.transform.SetSiblingIndex(5);

        for (int i = 0; i < content.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every old row is removed.
            Destroy(content.GetChild(i).gameObject);
        }

        // Ordering by Id first gives the Recommend sort neighbouring entries to compare and gives
        // All its Id order.
        CurrentLifeprocesseslList = CurrentLifeprocesseslList.OrderBy(variable => variable.Id).ToList();

        List<lifeprocess> processes = processlist_sort(current_type, player_data.Instance.plan_sort_index, CurrentLifeprocesseslList);
        bool currentInit = false;
        foreach (lifeprocess process in processes)
        {
            // processlist_sort has already filtered by type, so every returned row passes this
            // check.
            if (process.Type == current_type)
            {
                GameObject gameObject = Instantiate(item_learn, this.gameObject.transform.position, Quaternion.identity, content);

                // The row's name holds its id, which the click handler parses back.
                gameObject.name = process.Id.ToString();

                gameObject.transform.Find("Text").GetComponent<Text>().text = process.Name;

                gameObject.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/icon/" + process.Image, typeof(Sprite)) as Sprite;

                gameObject.transform.GetComponent<Button>().onClick.AddListener(() =>
                {
                    click_id(int.Parse(gameObject.name));

                });
                gameObject.GetComponent<plan_choose>().id = process.Id;
                //第一个置为可展示
                if (!currentInit)
                {
                    currentInit = true;

                    if (current_id != process.Id)
                    {
                        click_id(process.Id);
                        print(process.Id);
                    }
                       
                    
                }


            }

        }
     

    }

    public void refresh_panel(GameObject go)
    {


        // The number after the first underscore in the clicked dropdown item's name is the sort
        // index; a name like Item_3 gives 3, and a name with no underscore throws.
        int sortIndex = int.Parse(go.name.Split('_')[1]);

        refresh_panel(sortIndex);
    }
    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="type"></param>
    /// <param name="sort"></param>
    /// <param name="totaLifeprocesses"></param>
    /// <returns></returns>
    public List<lifeprocess> processlist_sort(int type, int sort, List<lifeprocess> totaLifeprocesses)
    {

        // Filtering into a new list means the in-place sorts below leave the caller's list
        // untouched.
        List<lifeprocess> totalProcess = new List<lifeprocess>();

        foreach (lifeprocess process in totaLifeprocesses)
        {
            if (process.Type == type)
                totalProcess.Add(process);
        }

        List<lifeprocess> returenProcesses = totalProcess;

        // sort is a SortType index; the stat sorts put the highest value first.
        switch (sort)
        {
            case (int)SortType.All:
                break;
            //推荐，相同sort只显示一个
            case (int)SortType.Recommend:

                // For Recommend, when current_type is 2 (not the type parameter) the processes are
                // listed in reverse order. Otherwise a process is kept only when the next one has
                // a different sort value, so each run of equal values keeps its last member: sort
                // values 1, 1, 2 keep the second and third.
                returenProcesses = new List<lifeprocess>();
                // A single process is kept as it is.
                if (totalProcess.Count == 1)
                {
                    returenProcesses.Add(totalProcess[0]);
                }
                else
                    for (int i = 0; i < totalProcess.Count; i++)
                        if (current_type==2)
                        {
                            returenProcesses.Add(totalProcess[totalProcess.Count - i - 1]);

                        }
                        else
                        {
                            if (i != totalProcess.Count - 1)
                            {
                                if (totalProcess[i].sort != totalProcess[i + 1].sort)
                                {
                                    returenProcesses.Add(totalProcess[i]);
                                }
                            }
                            else
                                returenProcesses.Add(totalProcess[i]);
                        }
                  

                break;
            //智力
            case (int)SortType.IQ:
                // Comparing y with x sorts highest first, so IQ values 3, 9, 5 become 9, 5, 3;
                // List.Sort is not stable, so ties may come in any order.
                returenProcesses.Sort((x, y) =>
                {
                    return y.IQ.CompareTo(x.IQ);
                });
               
                break;
            //情商
            case (int)SortType.EQ:
                returenProcesses.Sort((x, y) =>
                {
                    return y.Eq.CompareTo(x.Eq);
                });
                break;
            //体力
            case (int)SortType.Stamination:
                returenProcesses.Sort((x, y) =>
                {
                    return y.Stamination.CompareTo(x.Stamination);
                });
                break;
            //记忆
            case (int)SortType.Memory:
                returenProcesses.Sort((x, y) =>
                {
                    return y.Memory.CompareTo(x.Memory);
                });
                break;
            //想象力
            case (int)SortType.Imagineation:

                returenProcesses.Sort((x, y) =>
                {
                    return y.Imagination.CompareTo(x.Imagination);
                });
                break;
            //魅力
            case (int)SortType.Charm:
                returenProcesses.Sort((x, y) =>
                {
                    return y.Charm.CompareTo(x.Charm);
                });
                break;
        }
        // Resetting current_id to -1 makes click_id show the first entry's info rather than add it
        // to the plan; an empty result leaves the previous selection in place.
        if (returenProcesses.Count > 0)
        {
            current_id = -1;
            click_id(returenProcesses[0].Id);
        }
        return returenProcesses;
    }

    public void click_id(int id)
    {

        // The first click on an id selects it and fills the info panel; a second click on the same
        // id adds it to the plan.
        if (current_id != id)
        {
            current_id = id;
            show_info(current_id);
        }
        else
            add_plan(current_id);


    }

    public void showcure()
    {
    }

    /// <summary>
    /// 展示计划的信息
    /// </summary>
    /// <param name="id"></param>
    public void show_info(int id)
    {
        // The name and rank come from the lifeprocess XML row; both descriptions come from
        // plan_choose.
        XmlData xmlData = ReadXml.GetData("lifeprocess", id);
       
        NameText.text = xmlData.GetString("Name");
        TypeText.text = xmlData.GetString("Rank");
     
        DescText.text = plan_choose.textvalue(id);
   
        // The second description appears from one round before pressure_open_round onward; before
        // that it is blanked.
        if(player_data.Instance.Round_current>= player_data.pressure_open_round-1)
        {
            Desc2Text.text = plan_choose.textvalue2(id);
           
        }
        else
        {
            Desc2Text.text = string.Empty;
        }
        
        // The had-trick label is shown only when the current record already contains the trick id
        // given in this process's data.
        hadTrick.SetActive(record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.ContainsKey(xmlData.GetInt("Trick")));

      
        IconImage.sprite = Resources.Load("UI/Main_ui/icon/" + xmlData.GetString("Image"), typeof(Sprite)) as Sprite;

        // Clearing first gives one add_plan per press of the arrange button, bound to the id shown
        // now.
        SelectButton.onClick.RemoveAllListeners();

        SelectButton.onClick.AddListener(() =>
          {
              add_plan(id);
          });
        MessageCenter.sendMessage(Message_type.show_plan_choose);

    }
    PointerEventData overPointerEventData()
    {
        tips_property_manager.instance.panel_tips("123123123123", gameObject);
        print("fffff");
        return null;
    }
    PointerEventData exitPointerEventData()
    {
        tips_property_manager.instance.remove_paneltips();
        return null;
    }
    public void add_plan(int id)
    {
        // Six is the slot count; once all are filled, further adds are ignored.
        if (currentIndex >= 6)
            return;
        AddItem(id);

        init_plan_item();
    }

    void AddItem(int id)
    {
        // Writes the id into the plan array at the sibling index of the first slot whose circle is
        // active, then marks that slot planned; with no active circle nothing changes.
        foreach (Item_LifeProcess item in items)
        {
            if (item.GetCircleActive())
            {
                lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses[
                    item.transform.GetSiblingIndex()
                    ] = id;
                item.Planed(true);
                break;
            }
        }
    }

    public int GetListCount()
    {
        int count = 0;
        // Zero marks an empty plan entry; every other value counts as filled.
        foreach (int process in lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses)
        {
            if (process != 0)
                count += 1;
        }
        return count;
    }

    public void init_plan_item()
    {
        // On the first generation's first round the arrange guide is started once, guarded by
        // is_guide_anpai.
        if (player_data.Instance.Generations == 1 && player_data.Instance.Round_current == 1&&!guide_manager.InstanceGuideManager.is_guide_anpai)
        {
            guide_manager.InstanceGuideManager.start_normal_panel(guide_manager.InstanceGuideManager.guide_anpai);
            guide_manager.InstanceGuideManager.is_guide_anpai = true;
        }
        guide_manager.InstanceGuideManager.guide_process();
        // All circles are hidden, then the first slot reporting isEmpty gets the circle, which is
        // where the next AddItem will write.
        foreach (Item_LifeProcess item in items)
        {
            item.SetCircleShow(false);
        }
        for (int i = 0; i < lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses.Length; i++)
        {
            
            //项目为空
            if (list_plan.transform.GetChild(i).GetComponent<Item_LifeProcess>().isEmpty)
            {
                list_plan.transform.GetChild(i).GetComponent<Item_LifeProcess>().SetCircleShow(true);
                break;
            }
        }

        // currentIndex is formatted into the NextRound text, so 4 filled slots show 4.
        currentIndex = GetListCount();
        button_start.GetComponent<Button>().gameObject.SetActive(true);

        button_start.transform.Find("Text").GetComponent<Text>().text = string.Format(ReadXml.GetString("NextRound"), currentIndex);

        // Only a full plan of 6 enables the start button with white text; otherwise it is disabled
        // with light grey text at 223/255 per channel.
        if (currentIndex == 6)
        {
            button_start.GetComponent<Button>().interactable = true;
            button_start.transform.Find("Text").GetComponent<Text>().color = Color.white;
        }
        else
        {
            button_start.GetComponent<Button>().interactable = false;
            button_start.transform.Find("Text").GetComponent<Text>().color = new Color(223 / 255f, 223 / 255f, 223 / 255f, 1);
        }
    }

    public void click_learn_Position()
    {
        // The selected tab button sits at x -323 and the other at -300, so the active tab shifts
        // 23 units left.
        button_learn_gameobject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-323, 180);
        button_amuse_gameobject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-300, 50);
    }

    public void click_amuse_Position()
    {
        button_learn_gameobject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-300, 180);
        button_amuse_gameobject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-323, 50);
    }
  
    // Use this for initialization
    void Start()
    {
        // This replaces any planner the static getter found in the scene.
        InstancePanelPlan = this;
        // Reset before init_plan_item recounts it from the plan array.
        currentIndex = 0;
        InstancePanelPlan.sort_index = player_data.Instance.plan_sort_index;

        lib_ui.open_panel(gameObject);


        // Takes the manager's list; refresh_panel later replaces this field with a re-ordered
        // copy, which leaves the manager's own field as it was.
        CurrentLifeprocesseslList = lifeprocess_manager.InstanceLifeprocessManager.CurrentLifeprocesseslList;


        list_plan = gameObject.transform.Find("list_plan").gameObject;
        // The six slot items are created in child order, so a slot's sibling index is its position
        // in the plan array.
        for (int i = 0; i < 6; i++)
        {
            Item_LifeProcess process = Instantiate(item_lifeProcess, list_plan.transform).GetComponent<Item_LifeProcess>();
            process.Init(this);
            items.Add(process);
        }
        button_learn_gameobject.GetComponent<Button>().onClick.AddListener(() =>
        {
            change_panel(Panel_plan_learn, 1);
            click_learn_Position();
        });

        // The red point shows while NewAmuse is above zero; opening the amuse tab clears both.
        amuseRedPoint.SetActive(lifeprocess_manager.InstanceLifeprocessManager.NewAmuse > 0);

        button_amuse_gameobject.GetComponent<Button>().onClick.AddListener(() =>
        {
            change_panel(Panel_plan_amuse, 2);
            click_amuse_Position();
            amuseRedPoint.SetActive(false);
            lifeprocess_manager.InstanceLifeprocessManager.NewAmuse = 0;
        });


        click_learn_Position();
        transform.Find("clear").GetComponent<Button>().onClick.AddListener(() =>
        {
            foreach(Item_LifeProcess process in items)
            {
                // Clear forwards a click to every slot; what each does with it is up to
                // Item_LifeProcess.OnClick.
                process.OnClick();
            }
        });





        gameObject.transform.Find("Button_close").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            print(gameObject);
            delete_panel();
        });

        // button_start has to be found before init_plan_item below, which reads it.
        button_start = transform.Find("Panel/Button_start").gameObject;

   

        init_plan_item();
        // These two siblings are moved last so they draw over this planner.
        transform.parent.transform.Find("panel_parentdream").SetAsLastSibling();
        transform.parent.transform.Find("panel_pressure").SetAsLastSibling();


        // The info fields and hadTrick are set here, before change_panel at the end calls
        // show_info through processlist_sort.
        NameText = gameObject.transform.Find("info").transform.Find("name").gameObject.GetComponent<Text>();
        DescText = gameObject.transform.Find("info").transform.Find("desc").gameObject.GetComponent<Text>();
        Desc2Text = gameObject.transform.Find("info").transform.Find("desc2").gameObject.GetComponent<Text>();
        TypeText = gameObject.transform.Find("info").transform.Find("type").gameObject.GetComponent<Text>();
        IconImage = gameObject.transform.Find("info").transform.Find("icon").gameObject.GetComponent<Image>();
        SelectButton = gameObject.transform.Find("info").transform.Find("Button_Arrange").gameObject.GetComponent<Button>();
        hadTrick = transform.Find("info/Text_HadTrick").gameObject;


        EventTriggerListener.Get(help).onClick = (go) =>
        {
            PanelhelpGameObject.SetActive(true);
        };
        EventTriggerListener.Get(PanelhelpGameObject).onClick = (go) =>
        {
            PanelhelpGameObject.SetActive(false);
        };
        int index = 0;
        foreach (string str in sortNames)
        {
            // Each of the eight names becomes a dropdown item whose click calls refresh_panel with
            // the item object.
            sort.AddItem(ReadXml.GetString(str), refresh_panel);
            index++;
        }

        // The dropdown label starts on the saved sort's name, indexed by plan_sort_index.
        sort.showText.text = ReadXml.GetString(sortNames[player_data.Instance.plan_sort_index]);
        // current_type starts at 1, so the planner opens on the learn tab with the saved sort.
        change_panel(Panel_plan_learn, current_type);
    }

    public void delete_panel()
    {

        // Only this object is destroyed; the plan array lives in lifeprocess_manager.
        Destroy(gameObject);

    }

    

    // Update is called once per frame
    void Update()
    {

    }



}
