/*
 * Shows the learned tricks as a list panel with a help overlay, a close button and a button that
 * opens a map panel. OnEnable subscribes to the trick_list_init message and rebuilds the list at
 * once. Each later message rebuilds it again through refreshui, and OnDisable unsubscribes. Start
 * wires the buttons, registers this object as the static instance, and opens a guide the first
 * time the panel is seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  管理独家秘技 
/// </summary>
public class item_manager_trick : MonoBehaviour
{

    static item_manager_trick instanceManagerTrick;
    public GameObject PrefabGameObject;
    public GameObject PaneltrickMap;
    public GameObject HelpGameObject;
    public List<Sprite> BgSprites;
    public static item_manager_trick InstanceManagerTrick
    {
        get
        {
            if (instanceManagerTrick == null)
            {
                instanceManagerTrick = new item_manager_trick();
            }
            return instanceManagerTrick;
        }

        set
        {
            instanceManagerTrick = value;
        }
    }
    public void init()
    {
        // GetComponentsInChildren includes the list's own transform, so it is skipped and only the
        // old rows are destroyed before rebuilding.
        foreach (var item in transform.Find("mask").Find("scroll").Find("list").transform.GetComponentsInChildren<Transform>())
        {
            if (item.gameObject != transform.Find("mask").Find("scroll").Find("list").gameObject)
            {
                DestroyObject(item.gameObject);
            }


        }

        trick_manager.InstanceManager.trick_sort();

        // Higher ranks come first. Rank also picks the background sprite, so rank 1 uses
        // BgSprites[0] and a rank must not exceed the sprite count.
        foreach (var item in trick_manager.InstanceManager.LearnedTricks.OrderByDescending(objDic => objDic.Value.rank))
        {
            var go = Instantiate(PrefabGameObject, transform.Find("mask").Find("scroll").Find("list").transform);

            // A throwaway trick built from the XML row supplies the rank before the row's own
            // trick component is filled.
            go.GetComponent<Image>().sprite = BgSprites[trick.create(item.Key).rank - 1];
            go.GetComponent<trick>().createItem(item.Key);
            go.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
        }
    }


    // Use this for initialization
    void Start()
    {

        HelpGameObject = transform.Find("help").gameObject;
        HelpGameObject.SetActive(false);
        transform.Find("Button_help").GetComponent<Button>().onClick.AddListener(() =>
        {
            HelpGameObject.SetActive(true);

        });
        transform.Find("help").GetComponent<Button>().onClick.AddListener(() =>
        {

            HelpGameObject.SetActive(false);
        });
        InstanceManagerTrick = this;
        gameObject.transform.Find("close").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });
        gameObject.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            Instantiate(PaneltrickMap, new Vector3(0, 0, -2), Quaternion.identity, gameObject.transform);
        });


        //没学会独家秘技打开独家秘技面板
        if (!record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(102))
        {
            // Recording 102 before opening the guide keeps the guide from showing again on later
            // visits.
            record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(102);
            guide_manager.InstanceGuideManager.start_normal_panel((GameObject)Resources.Load("UIpanel/Panel_guide_trick"));

        }
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so the first rebuild happens before this object is
        // registered as the instance.
        MessageCenter.AddMsgListener("trick_list_init", refreshui);
        init();
    }
    void OnDisable()
    {
        MessageCenter.RemoveMsgListener("trick_list_init", refreshui);
    }

    void refreshui(keyValueUpdate kv)
    {
        init();
    }
    // Update is called once per frame
    void Update()
    {

    }




}
