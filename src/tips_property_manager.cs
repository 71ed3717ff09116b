/*
 * Manages several kinds of popups. Property tips wait in a queue; the first one added to an empty
 * queue is shown at once, and the others wait for callback_send_propertips. Panel tips and hover
 * tips each reuse one object created hidden in Awake. Panel tips are placed under a target
 * RectTransform, and hover tips are placed at a given position. Task and skill completion popups
 * list each non-zero player_effect stat and then destroy themselves. Start creates the queue, so
 * property tips must not be added before Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class tips_property_manager : MonoBehaviour
{
    public static tips_property_manager instance;
    /// <summary>
    /// These are column names in the player_effect table. Each one also names an icon under
    /// UI/Main_ui/icon.
    /// </summary>
    private string[] effectStr = new[]
    {
            "wisdom", "potentiality","IQ", "EQ",
            "imagination","memory", "stamination","charm","confidence"

        };
    public Queue<tips_property> propertips_dict;
    public GameObject prefab;
    public GameObject transfomparent;
    private GameObject HangovertipsGameObject;
    public GameObject complete_task_gameobject;
    public GameObject property_item_gameobject;
    public GameObject PaneltipsGameObject;

    /// <summary>
    /// 道具和属性提示框
    /// </summary>
    /// <param name="aProperty"></param>
    //创建提示框
    public void create_propertytips(tips_property aProperty)
    {
        // Each call creates a new copy of the prefab under Canvas/Panel_info_tips, showing the
        // tip's text.
        GameObject info_text = Instantiate(prefab, GameObject.Find("Canvas").transform.Find("Panel_info_tips"));
        info_text.transform.Find("Text").GetComponent<Text>().text = aProperty.text.ToString();
    }
    //添加一个提示框对象
    public void add_proptips(tips_property aProperty, string value)
    {
        // The stored tip is the same reference, so the text set on the next line is in place when
        // it is shown.
        propertips_dict.Enqueue(aProperty);
        aProperty.text = value;
        send_proptips();
    }

    //显示提示框，并移除提示框
    public void send_proptips()
    {
        // A tip is shown only when it is alone in the queue. Adding three tips in a row shows only
        // the first.
        if (propertips_dict.Count == 1)
        {
            Debug.Log(propertips_dict.Peek().text);
            create_propertytips(propertips_dict.Peek());
        }
    }

    //回调显示提示框
    public void callback_send_propertips()
    {
        // Peek leaves the queue unchanged, so the shown tip must be dequeued before this call to
        // move on to the next one.
        if (propertips_dict.Count > 0)
        {
            create_propertytips(propertips_dict.Peek());
        }
    }

    /// <summary>
    /// 面板提示
    /// </summary>

    void Awake()
    {
        instance = this;
        // The one shared panel-tip object. Every panel_tips variant repositions and returns this
        // same object.
        a = Instantiate(PaneltipsGameObject, transform.position, Quaternion.identity, this.gameObject.transform);
        a.SetActive(false);

        GameObject HangoverTip = Resources.Load("UI/hangover_tips") as GameObject;
        HangovertipsGameObject = Instantiate(HangoverTip, transform.position, Quaternion.identity, transform);


        mTitleText = a.transform.Find("Text_Title").GetComponent<Text>();
        mDetailText = a.transform.Find("Text_Detail").GetComponent<Text>();
        hangoverTitleText = HangovertipsGameObject.transform.Find("Text_Title").GetComponent<Text>();
        hangoverDetailText = HangovertipsGameObject.transform.Find("Text_Detail").GetComponent<Text>();

        mRect = a.GetComponent<RectTransform>();
        // A RectTransform is added if the object lacks one, so that the later positioning has one
        // to use.
        if (mRect == null)
        {
            mRect = a.AddComponent<RectTransform>();
        }
    }

    public GameObject a;//tipsgameobject
    private Text mTitleText;
    private Text mDetailText;
    private RectTransform mRect;
    private Text hangoverTitleText;
    private Text hangoverDetailText;
    public bool is_tips_show;

    public void panel_tips(string text, GameObject myGameObject = null, float delay = 0.0f, int offx = 0, int offy = 0, bool showTitle = false)
    {
        // The tip shows only when exactly one panel is on UIManager's stack. Otherwise nothing
        // changes, not even is_tips_show.
        if (UIManager.instance.panelStack.Count == 1)
        {
            is_tips_show = true;
            mDetailText.text = text;
			// The tip is hidden first, so that a delayed show starts from a hidden state.
			a.SetActive(false);

            if (a.GetComponent<Canvas>() != null)
            {
                Destroy(a.GetComponent<Canvas>());//先移除掉canvas
            }

            mTitleText.gameObject.SetActive(showTitle);

            // myGameObject defaults to null but must be given here, because its RectTransform is
            // read.
            RectTransform rect = myGameObject.GetComponent<RectTransform>();
            // The tip sits at the target's bottom edge plus the offsets. A target at y 40 with
            // height 60 and offy 0 gives y = 40 - 30 = 10.
            mRect.localPosition = new Vector2(rect.localPosition.x + offx, rect.localPosition.y - 0.5f * rect.sizeDelta.y + offy);

            if (delay > 0)
            {
                StartCoroutine(waitEnumerator(delay));
            }
            else
            {
                a.SetActive(true);
            }
            a.tag = "paneltips";
            a.transform.SetSiblingIndex(90);
        }
    }

    //返回创建出来的游戏对象,用来放置主场景
    public GameObject panel_tips_in_main(string text, GameObject myGameObject = null, Transform parent = null, float delay = 0.0f, int offx = 0, int offy = 0,int width=220)
    {
        // This variant skips the panel-stack check.
        is_tips_show = true;
        mDetailText.text = text;
        a.SetActive(false);

        mTitleText.gameObject.SetActive(false);
        // The width set here is kept for later panel_tips calls, which never reset it.
        mDetailText.GetComponent<RectTransform>().sizeDelta = new Vector2(width, mDetailText.GetComponent<RectTransform>().sizeDelta.y);
        
        RectTransform rect = myGameObject.GetComponent<RectTransform>();
        if (parent != null)
        {
            // Reparenting is kept after the call, so later tips appear under this parent as well.
            mRect.parent = parent;
            mRect.SetAsLastSibling();
        }
        mRect.localPosition = new Vector2(rect.localPosition.x + offx, rect.localPosition.y - 0.5f * rect.sizeDelta.y + offy);
        if (delay > 0)
        {
            StartCoroutine(waitEnumerator(delay));
        }
        else
        {
            a.SetActive(true);
        }
        a.tag = "paneltips";

        a.transform.SetSiblingIndex(90);
        // The shared object is returned, not a copy, so any later tip call moves it.
        return a;
    }

    public void panel_tips(string title, string detail, GameObject myGameObject = null, float delay = 0.0f, int offx = 0, int offy = 0)
    {
        // The title is set before the call that follows, which turns the title on.
        mTitleText.text = title;
        panel_tips(detail, myGameObject, delay, offx, offy, true);
    }

    IEnumerator waitEnumerator(float time)
    {
        yield return new WaitForSeconds(time);
        // A remove_paneltips call during the wait clears the flag, and the tip then stays hidden.
        if (is_tips_show)
            a.SetActive(true);
    }
    //删除提示框
    public void remove_paneltips()
    {
        is_tips_show = false;
        a.SetActive(false);
    }

    //悬浮框
    public void hangOverTipsShow(string content, Vector3 postionVector3, bool showTitle = false)
    {


        hangoverTitleText.gameObject.SetActive(showTitle);
        // A literal backslash-n in the content becomes a real line break.
        hangoverDetailText.text = content.Replace("\\n", "\n");
        HangovertipsGameObject.SetActive(true);
        HangovertipsGameObject.transform.localPosition = postionVector3;
        // Moves the hover tip after its siblings, so it is drawn on top of them.
        HangovertipsGameObject.transform.SetAsLastSibling();
    }

    public void hangOverTipsShow(string title, string content, Vector3 postionVector3)
    {
        hangoverTitleText.text = title;
        hangOverTipsShow(content, postionVector3, true);
    }

    public void hangOverTipsclose()
    {
        HangovertipsGameObject.SetActive(false);
    }


    IEnumerator showhangoverEnumerator(Vector3 postionVector3)
    {
        yield return new WaitForSeconds(0.1f);
    }
    /// <summary>
    ///弹出完成任务框
    /// </summary>
    /// <param name="thisTask"></param>


    public void show_complete_task2(task thisTask)
    {
        // Lets callers start the popup coroutine without holding a coroutine themselves.
        StartCoroutine(show_complete_task(thisTask));
    }
    public void show_complete_skill2(skill thisskill)
    {
        StartCoroutine(show_complete_skill(thisskill));
    }

    //协程弹出面板;
    IEnumerator show_complete_task(task thisTask)
    {

        //产生游戏对象";


        GameObject thisGameObject = Instantiate(complete_task_gameobject, gameObject.transform.position, Quaternion.identity, this.transform);
        thisGameObject.transform.Find("Panel/Text").GetComponent<Text>().text = thisTask.name;
        playereffect_show_item(thisTask.reward_effect, thisGameObject.transform.Find("Panel"));
        // The cursor is hidden while the popup shows for 1.3 seconds.
        Cursor.visible = false;

        yield return new WaitForSeconds(1.3f);


        // The popup is destroyed 0.5 seconds later, so it lasts about 1.8 seconds in all.
        Destroy(thisGameObject.gameObject, 0.5f);
        Cursor.visible = true;
        // The listener can act only in that last 0.5 seconds, and only in a frame where the mouse
        // button was released.
        thisGameObject.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (Input.GetMouseButtonUp(0))
            {
                Destroy(thisGameObject.gameObject);
            }
        });
        // is_freshcd is cleared before init_itemlist rebuilds the task list.
        item_manager_task.InstancManager.is_freshcd = false;



        item_manager_task.InstancManager.init_itemlist();
    }
    /// <summary>
    /// Uses the task popup prefab with the skill background sprite swapped in. It shows for 1.2
    /// seconds and then for 0.5 seconds more.
    /// </summary>
    IEnumerator show_complete_skill(skill thisskill)
    {

        //产生游戏对象";
        GameObject thisGameObject = Instantiate(complete_task_gameobject, gameObject.transform.position, Quaternion.identity, gameObject.transform);
        //加载图片
        thisGameObject.transform.Find("Panel").GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/panel/complete_skill_bg", typeof(Sprite)) as Sprite;
        thisGameObject.transform.Find("Panel").transform.Find("Text").GetComponent<Text>().text = thisskill.name;
        // The skill's reward_id is used as the player_effect row id.
        playereffect_show_item(thisskill.reward_id, thisGameObject.transform.Find("Panel"));
        Cursor.visible = false;
        yield return new WaitForSeconds(1.2f);

        thisGameObject.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            if (Input.GetMouseButtonUp(0))
            {
                Destroy(thisGameObject.gameObject);
            }
        });
        Destroy(thisGameObject, 0.5f);
        Cursor.visible = true;
        // This wait only keeps the coroutine alive, and nothing follows it.
        yield return new WaitForSeconds(5f);
    }

    

    /// <summary>
    /// Adds one item for each non-zero stat column. If IQ is 3 and charm is 1, two items appear.
    /// </summary>
    private void playereffect_show_item(int effectid, Transform parenTransform)
    {
        XmlData thisxmldata = ReadXml.GetData("player_effect", effectid);
        foreach (string thiseffect in effectStr)
        {
            if (thisxmldata.GetInt(thiseffect) !=0)
            {
                load_show_item(thiseffect, parenTransform, effectid);
            }
        }
    }
    private void load_show_item(string property, Transform parenTransform,int effectid)
    {
        // Items go under a child named Panel of the given transform, so the popup needs a
        // Panel/Panel structure.
        GameObject thisobject = Instantiate(property_item_gameobject, parenTransform.position, Quaternion.identity, parenTransform.Find("Panel"));
        thisobject.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/icon/" + property, typeof(Sprite)) as Sprite;
        // The label is the table value read as a string with a plus sign, so 3 shows as "+3".
        thisobject.transform.Find("Text").GetComponent<Text>().text = "+"+ReadXml.GetData("player_effect", effectid).GetString(property);
    }

    // Use this for initialization
    void Start()
    {
        propertips_dict = new Queue<tips_property>();

        // Awake has already found mRect, so Start can place the panel tip 250 units up in anchored
        // space.
        mRect.anchoredPosition = new Vector3(0f, 250f, 0f);
        // The hover tip stays hidden until hangOverTipsShow is called.
        HangovertipsGameObject.SetActive(false);
        print(Screen.width.ToString() + " " + Screen.height.ToString());

    }

    // Update is called once per frame
    void Update()
    {

    }
}
