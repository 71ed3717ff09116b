/*
 * Shows one job entry on the job map. Init sets the name according to showType: Get also lights
 * the background, Lock shows question marks instead of the name, and Unlock shows the plain name.
 * Hovering an entry that is not locked shows a tooltip built from the "ending" row with the job's
 * id; leaving moves that tip to the canvas and removes the tooltip. Awake links the item to the
 * scroll of a Panel_JobMap found in the scene, so one must exist when the item wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Item_Job : MonoBehaviour
{
    private Dictionary<string, Text> mTexts;
    private Dictionary<string, Image> mImages;

    private JobInfo info;
    private GameObject tip;

    private void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);

        ScrollRectListener scrollListener = ScrollRectListener.GetGameobject(gameObject);
        scrollListener.SetScrollRect(FindObjectOfType<Panel_JobMap>().scroll);

        EventTriggerListener.Get(gameObject).onEnter = OnEnter;
        EventTriggerListener.Get(gameObject).onExit = OnExit;
    }

    public void Init(JobInfo info)
    {
        this.info = info;
        switch (info.showType)
        {
            case JobShowType.Get:
                mImages["LightBg"].gameObject.SetActive(true);
                mTexts["Name"].text = info.name;
                break;
            case JobShowType.Lock:
                mTexts["Name"].text = "? ? ?";
                break;
            case JobShowType.Unlock:
                mTexts["Name"].text = info.name;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hides the arrow to the next entry, for the item that ends a line.
    /// </summary>
    public void InLineEnd()
    {
        mImages["Next"].gameObject.SetActive(false);
    }

    /// <summary>
    /// Reparents the Next arrow to the grandparent's NextArrows object, so it is no longer a child
    /// of this item.
    /// </summary>
    public void SetNextArrow()
    {
        mImages["Next"].transform.parent = transform.parent.parent.Find("NextArrows");
    }

    private void OnEnter(GameObject go)
    {
        if (info.showType != JobShowType.Lock)
        {
            // The "ending" row shares the job's id; its five round values and pocket money fill
            // the AddRound format in that order.
            XmlData data = ReadXml.GetData("ending", info.id);
            string str = string.Format(ReadXml.GetString("AddRound"), 
                data.GetString("IQ_round"),
                data.GetString("EQ_round"),
                data.GetString("imagination_round"),
                data.GetString("memory_round"),
                data.GetString("stamination_round"),
                data.GetString("pocket_money")
            );

            tip = tips_property_manager.instance.panel_tips_in_main(str, gameObject,
                transform.parent.parent, 0, -15, 0, 180);
        }
    }

    private void OnExit(GameObject go)
    {
        if (tip != null)
        {
            // The tip is moved to the canvas before remove_paneltips runs, so it no longer sits
            // under this item's parents.
            tip.transform.parent = UIManager.instance.Canvas_transform;
        }
        tips_property_manager.instance.remove_paneltips();
    }
}
