/*
 * Runs the job selection panel: a list of the jobs the player owns, an info area for the selected
 * one and a start button. Start binds the UI references, builds the list through init and wires
 * the close, face reward and other buttons. Clicking an item calls show_id, which fills the info
 * area, highlights the item and points the start button at that job. start_work then spends
 * potentiality and either opens a panel_working for type 1 jobs or uses up the job at once.
 * isWorking and the static InstancePanelWork are shared with panel_working, which clears the flag
 * when it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class panel_work : MonoBehaviour
{
    /// <summary>
    /// Set in Start. panel_working reaches the open panel through this field to clear isWorking.
    /// </summary>
    public static panel_work InstancePanelWork;
    /// <summary>
    /// True from a successful start_work until the job ends; while it is set, the start button does
    /// nothing.
    /// </summary>
    public bool isWorking;
    public int current_work_id;
    public GameObject ItemGameObject;
    public GameObject ListGameObject;
    public GameObject FacerewardGameObject;
    public GameObject OtherGameObject;
    public GameObject PanelworkinGameObject;

    public Text NameText;
    public Text DescText;
    public Text NeedvalueText;
    public Text GetvalueText;
    public Button StartButton;
    private XmlList workList;

    /// <summary>
    /// Lists one item per owned job, in place of the items listed before, and selects the first
    /// job when there is one.
    /// </summary>
    public void init()
    {
        workList = ReadXml.GetList("work");
        // DestroyImmediate removes old items at once, walking backwards so the indices stay valid.
        // Because the old items are gone immediately, show_id's lookup by name cannot find an item
        // left from the previous build.
        for (int i = ListGameObject.transform.childCount - 1; i >= 0; i--)
            DestroyImmediate(ListGameObject.transform.GetChild(i).gameObject);

        using (List<int>.Enumerator enumerator = workmanager.InstanceWorkmanager.MyworkInts.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int current = enumerator.Current;
                print(current);
                GameObject aGameObject = Instantiate(ItemGameObject, ListGameObject.transform.position, Quaternion.identity, ListGameObject.transform);
                // The item's name is the job id. The click handler parses it back, and show_id
                // finds the item by it.
                aGameObject.name = current.ToString();
                aGameObject.transform.Find("Text").GetComponent<Text>().text = workList.Get(current).GetString("name");
                aGameObject.transform.Find("value").GetComponent<Text>().text = workList.Get(current).GetString("money");
                aGameObject.gameObject.GetComponent<Image>().sprite = Resources.Load("UI/work/item_labour", typeof(Sprite)) as Sprite;
                aGameObject.transform.GetComponent<Button>().onClick.AddListener(delegate
                 {
                     show_id(int.Parse(aGameObject.name));

                 });
            }
        }
        if (workmanager.InstanceWorkmanager.MyworkInts.Count > 0)
            show_id(workmanager.InstanceWorkmanager.MyworkInts[0]);
    }
    /// <summary>
    /// workid
    /// </summary>
    public void show_id(int id)
    {
        XmlData aXmlData = workList.Get(id);
        NameText.text = aXmlData.GetString("name");
        DescText.text = aXmlData.GetString("desc");
        GetvalueText.text = aXmlData.GetString("money");
        NeedvalueText.text = aXmlData.GetString("need_potentiality");

        current_work_id = id;
        // Assigning onClick replaces the start button's previous handler, so selecting jobs
        // repeatedly never stacks handlers.
        EventTriggerListener.Get(StartButton.gameObject).onClick = delegate (GameObject go)
        {
            print(id);
            // isWorking blocks starting a second job until panel_working clears it; a used-up job
            // can't be started again.
            if (!isWorking && workmanager.InstanceWorkmanager.MyworkInts.Contains(current_work_id))
            {
                start_work(current_work_id);
            }
        };


        // Every item is reset to the normal sprite and then the selected one gets the clicked
        // sprite, so only one item is highlighted.
        for (int i = 0; i < ListGameObject.transform.childCount; i++)
        {
            ListGameObject.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = Resources.Load("UI/work/item_labour", typeof(Sprite)) as Sprite;
        }
        ListGameObject.transform.Find(id.ToString()).gameObject.GetComponent<Image>().sprite = Resources.Load("UI/work/item_labour_click", typeof(Sprite)) as Sprite;
    }
    public void start_work(int id)
    {
        XmlData aXmlData = workList.Get(id);
        // The cost is checked before anything changes. For example, with a need of 30 and 50
        // potentiality, the job starts and 20 remains.
        if (int.Parse(aXmlData.GetString("need_potentiality")) > player_data.Instance.Potentiality)
        {
            TipsManager.instance.AddTips(ReadXml.GetString("Work_PotentialityNotEnough"), 1);
            return;
        }
        print(id);
        isWorking = true;
        player_data.Instance.Potentiality -= int.Parse(aXmlData.GetString("need_potentiality"));

        int type = int.Parse(aXmlData.GetString("type"));
        // Only type 1 opens a working panel, which then runs the job until its done step; a type 1
        // job stays in MyworkInts.
        switch (type)
        {
            case 1:
                {
                    GameObject aGameObject = Instantiate(PanelworkinGameObject, gameObject.transform.position, Quaternion.identity, gameObject.transform);
                    aGameObject.GetComponent<panel_working>().init(id);
                    break;
                }
        }
        // Any other type finishes at once: the flag is cleared, the job leaves the owned list and
        // the list is rebuilt, which also reselects the first remaining job.
        if (aXmlData.GetString("type") != 1.ToString())
        {
            isWorking = false;
            workmanager.InstanceWorkmanager.MyworkInts.Remove(id);
            init();
        }
    }

    private void Start()
    {
        InstancePanelWork = this;
        // References are found by path here, replacing any Inspector values.
        ListGameObject = transform.Find("mask").Find("Rect").Find("list").gameObject;
        NameText = transform.Find("info").Find("name").GetComponent<Text>();
        DescText = transform.Find("info").Find("desc").GetComponent<Text>();
        NeedvalueText = transform.Find("info").Find("need").GetComponent<Text>();
        GetvalueText = transform.Find("info").Find("get").GetComponent<Text>();
        StartButton = transform.Find("info").Find("Button").GetComponent<Button>();
        gameObject.transform.Find("close").gameObject.GetComponent<Button>().onClick.AddListener(delegate
        {
            Destroy(gameObject);
        });

        init();
        // Moving these panels to the end of the parent's children draws them above this panel.
        gameObject.transform.parent.Find("panel_money").gameObject.transform.SetAsLastSibling();
        gameObject.transform.parent.Find("panel_wisdom").gameObject.transform.SetAsLastSibling();
        gameObject.transform.parent.Find("panel_potential").gameObject.transform.SetAsLastSibling();

        gameObject.transform.Find("Button_facereward").gameObject.GetComponent<Button>().onClick.AddListener(delegate
        {
            facereward_manager.InstanceFacerewardManager.open_panel(false);
            Destroy(gameObject);
        });

        // The other button works only from round 99 on; before that, it is hidden.
        if (player_data.Instance.Round_current >= 99)
        {
            gameObject.transform.Find("Button_other").gameObject.GetComponent<Button>().onClick.AddListener(delegate
            {
                Instantiate(OtherGameObject, gameObject.transform.parent.transform.position, Quaternion.identity, gameObject.transform.parent.transform);
                Destroy(gameObject);
            });
        }
        else
        {
            gameObject.transform.Find("Button_other").gameObject.SetActive(false);
        }
    }
}
