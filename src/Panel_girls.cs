/*
 * Lists the girls the player knows, one entry per id in the girl manager's affection dictionary,
 * each showing a name, a portrait and an affection value. At 30 affection or more, an animated
 * heart replaces the plain one. Each entry is tied to a background button by position: hovering
 * shows a talk bubble and speeds up the heart by affection tier. Clicking plays a refusal chat
 * when is_talk fails, or spends potentiality to open a gift chat through chatPanel. A chosen gift
 * runs effect, which plays a reaction chat, raises affection and checks achievements, and the last
 * three entries unlock by round number.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class panel_girls : MonoBehaviour
{
    GameObject list;
    GameObject girl;
    GameObject infoPanel;
    Transform bgs;
    /// <summary>
    /// These are gathered once in hierarchy order, and the num-th dictionary entry drives the
    /// num-th button, so there must be at least as many buttons as girls.
    /// </summary>
    Button[] bgButtons;
    Button close;
    XmlList girlList;

    public GameObject ChatGameObject;
    private Transform potentialPanel;
    /// <summary>
    /// Potentiality spent each time a talk is opened.
    /// </summary>
    private static int need_potential = 20;

    void Awake()
    {
        girl = Resources.Load("UI/girls/girl") as GameObject;
        infoPanel = Resources.Load("UI/girls/girl_info") as GameObject;
        list = transform.Find("Panel/list").gameObject;
        bgs = transform.Find("Panel/Bgs");
        bgButtons = bgs.GetComponentsInChildren<Button>();
        close = transform.Find("close").GetComponent<Button>();
        // GameObject.Find finds only active objects, and making it the last sibling draws it above
        // the other children of its parent.
        potentialPanel = GameObject.Find("panel_potential").transform;
        potentialPanel.SetAsLastSibling();

        girlList = ReadXml.GetList("girl");
    }
    //建立id名字，根据等级加上爱心图片
    public void refresh()
    {
        //删除子项
        for (int i = 0; i < list.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same while this
            // loop runs.
            Destroy(list.transform.GetChild(i).gameObject);
        }
        int num = 0;
        foreach (KeyValuePair<int, int> VARIABLE in girlmanager.InstanceGirlmanager.GirlsDictionary)
        {
            //生成目标
            GameObject nGameObject = GameObject.Instantiate(girl, list.transform.position, Quaternion.identity, list.transform);
            // Each entry is named by girl id, which the lambdas below parse back to look up her
            // data.
            nGameObject.name = VARIABLE.Key.ToString();

            Button button_name = nGameObject.transform.Find("Button_Name").GetComponent<Button>();
            Text text_name = button_name.transform.Find("Text_Name").GetComponent<Text>();
            Image image = nGameObject.transform.Find("head").GetComponent<Image>();
            Text text_loving = nGameObject.transform.Find("loving").GetComponent<Text>();

            SkeletonGraphic talkSpine = nGameObject.transform.Find("TalkBubble").GetComponent<SkeletonGraphic>();
            SkeletonGraphic heartSpine = nGameObject.transform.Find("Heart").GetComponent<SkeletonGraphic>();

            // The threshold of 30 matches the lowest heart tier used on hover.
            if (VARIABLE.Value >= 30)
            {
                heartSpine.gameObject.SetActive(true);
                nGameObject.transform.Find("NormalHeart").gameObject.SetActive(false);
            }
            XmlData girlItemData = girlList.Get(VARIABLE.Key);
            text_name.text = girlItemData.GetString("name");
            image.sprite = Resources.Load("UI/girls/" + girlItemData.GetString("head"), typeof(Sprite)) as Sprite;
            image.SetNativeSize();
            text_loving.text = VARIABLE.Value.ToString();
            bgButtons[num].enabled = true;
            // This is the same record as girlItemData, read again through the entry's name.
            XmlData itemData = girlList.Get(int.Parse(nGameObject.name));
            EventTriggerListener.Get(bgButtons[num].gameObject).onClick = (GameObject go) =>
            {
                // The piece after the second 'g' in the button's name is a 1-based position in
                // list, and clicks on hidden entries are ignored; for example, a piece of "5" maps
                // to child 4, which stays hidden before round 28.
                int index = int.Parse(go.name.Split('g')[2]) - 1;
                if (!list.transform.GetChild(index).gameObject.activeSelf)
                {
                    return;
                }
                if (!is_talk(int.Parse(nGameObject.name)))
                {
                    chat_manager.InstanceChatManager.start_chat(itemData.GetInt("hello_bad"));
                }
                else if (player_data.Instance.Potentiality >= need_potential)
                {
                    // Potentiality is spent only when is_talk passes and at least 20 is held; for
                    // example, 25 leaves 5.
                    player_data.Instance.Potentiality -= need_potential;
                    chatPanel(int.Parse(nGameObject.name));
                    MessageCenter.sendMessage("refresh_ui_data");


                }
                else
                {
                    TipsManager.instance.AddTips(ReadXml.GetString("PotentialityNotEnough"), 1);
                }

            };

            EventTriggerListener.Get(bgButtons[num].gameObject).onEnter = (GameObject go) =>
            {
                int index = int.Parse(go.name.Split('g')[2]) - 1;
                if (!list.transform.GetChild(index).gameObject.activeSelf)
                {
                    return;
                }
                talkSpine.gameObject.SetActive(true);
                lzhspine.change_anim_ui(talkSpine, talkSpine.SkeletonDataAsset, "animation");
                int heartValue = 0;
                // Tiers: 80 and up plays the heart at triple speed, 50 to 79 at double speed and
                // 30 to 49 at normal speed, while below 30 the heart is not animated.
                if (VARIABLE.Value >= 80)
                {
                    heartValue = 3;
                }
                else if (VARIABLE.Value >= 50)
                {
                    heartValue = 2;
                }
                else if (VARIABLE.Value >= 30)
                {
                    heartValue = 1;
                }
                if(heartValue>0)
                {
                    heartSpine.timeScale = heartValue;
                    lzhspine.change_anim_ui2(heartSpine, heartSpine.SkeletonDataAsset, "play");
                }
                go.transform.Find("Image_Light").GetComponent<Image>().DOFade(0.3f, 0.5f);
            };

            EventTriggerListener.Get(bgButtons[num].gameObject).onExit = (GameObject go) =>
            {
                int index = int.Parse(go.name.Split('g')[2]) - 1;
                if (!list.transform.GetChild(index).gameObject.activeSelf)
                {
                    return;
                }
                talkSpine.gameObject.SetActive(false);
                // Only entries whose animated heart is shown are reset to speed 1 and the idle
                // animation.
                if (VARIABLE.Value >= 30)
                {
                    heartSpine.timeScale = 1;
                    lzhspine.change_anim_ui2(heartSpine, heartSpine.SkeletonDataAsset, "idle");
                }
                go.transform.Find("Image_Light").GetComponent<Image>().DOFade(0, 0.5f);
            };

            // Opens a detail panel over this one and hides the close button until the detail
            // panel's own button destroys it.
            button_name.onClick.AddListener(() =>
            {
                close.gameObject.SetActive(false);

                GameObject info = GameObject.Instantiate(infoPanel, transform);
                info.GetComponent<Button>().onClick.AddListener(() => {
                    close.gameObject.SetActive(true);
                    GameObject.DestroyObject(info);
                });
                info.transform.Find("head").GetComponent<Image>().sprite = Resources.Load("UI/girls/" + itemData.GetString("image_info"), typeof(Sprite)) as Sprite;
                info.transform.Find("name").GetComponent<Text>().text = itemData.GetString("name");
                info.transform.Find("desc").GetComponent<Text>().text = itemData.GetString("desc");
            });
            num++;
        }
        // Entries at positions 4 to 6 are hidden first and then shown from rounds 28, 32 and 36,
        // and "Text (1)" shows until round 28, so list needs at least seven children.
        list.transform.GetChild(4).gameObject.SetActive(false);
        list.transform.GetChild(5).gameObject.SetActive(false);
        list.transform.GetChild(6).gameObject.SetActive(false);
        list.transform.parent.Find("Text (1)").gameObject.SetActive(true);
        if (player_data.Instance.Round_current >= 28)
        {
            list.transform.GetChild(4).gameObject.SetActive(true);
            list.transform.parent.Find("Text (1)").gameObject.SetActive(false);
        }

        if (player_data.Instance.Round_current >= 32)
        {
            list.transform.GetChild(5).gameObject.SetActive(true);
        }

        if (player_data.Instance.Round_current >= 36)
        {
            list.transform.GetChild(6).gameObject.SetActive(true);
        }
    }
    //是否出现交谈按钮
    public bool is_talk(int girlid)
    {
        // Each loving_type compares one player stat strictly above loving_para; for example, Iq 10
        // against 10 fails, and types not listed return true.
        XmlData girl = girlList.Get(girlid);
        int num = girl.GetInt("loving_para");
        switch ((LovingType)girl.GetInt("loving_type"))
        {
            case LovingType.Iq:
                return player_data.Instance.Iq > num;
            case LovingType.Eq:
                return player_data.Instance.Eq > num;
            case LovingType.Stamination:
                return player_data.Instance.Stamination > num;
            case LovingType.Memory:
                return player_data.Instance.Memory > num;
            case LovingType.Imagination:
                return player_data.Instance.Imagination > num;
            case LovingType.Charm:
                return player_data.Instance.Charm > num;
            case LovingType.Round_money:
                return player_data.Instance.Round_money > num;
        }

        return true;
    }

    public void chatPanel(int id)
    {
        // The chat panel is created under this panel's parent, so it survives the Destroy at the
        // end of this method.
        GameObject myGameObject = GameObject.Instantiate(ChatGameObject, transform.parent.position, Quaternion.identity, transform.parent);
        // The first three ids from choose() fill Button1 to Button3, and Button4 is hidden.
        List<int> myList = girlmanager.InstanceGirlmanager.choose();
        // Each opening raises alertness by 20 to 44, since integer Random.Range excludes 45.
        add_alert();
        myGameObject.transform.Find("Panel").Find("Button4").gameObject.SetActive(false);
        for (int i = 0; i < 3; i++)
        {
            XmlData giftData = ReadXml.GetData("girl_gift", myList[i]);
            GameObject nb = myGameObject.transform.Find("Panel/Button" + (i + 1)).gameObject;
            nb.transform.Find("Text").GetComponent<Text>().text = giftData.GetString("name");
            EventTriggerListener.Get(nb.gameObject).onClick = (GameObject go) =>
            {
                int needmoney = giftData.GetInt("needmoney");
                if (player_data.Instance.Money >= needmoney)
                {
                    // "Button2".Split('n') gives "Butto" and "2", so index 1 picks the second
                    // gift; the button is then renamed to that gift id, which is passed to effect.
                    int index = int.Parse(go.name.Split('n')[1]) - 1;
                    go.name = myList[index].ToString();
                    player_data.Instance.Money -= needmoney;
                    effect(int.Parse(go.name), id);
                    MessageCenter.sendMessage("refresh_ui_data");
                    GameObject.Destroy(myGameObject);
                }
                else
                {
                    TipsManager.instance.AddTips(ReadXml.GetString("MoneyNotEnough"), 1);
                }

            };
        }
        int good_chat = girlList.Get(id).GetInt("hello_good");
        // The greeting is a random chat row whose type equals the girl's hello_good value, shown
        // inside the new chat panel.
        chat_manager.InstanceChatManager.start_chat(ReadXml.GetRandomID("chat", "type", good_chat.ToString()), 0, 0, null, null, myGameObject.transform);
        //生成对话框,关闭界面
        GameObject.Destroy(gameObject);
    }
    //选择之后起的作用
    public void effect(int id, int girl_id)
    {
        //获取选择的数据
        int num = 0;
        XmlData gift = ReadXml.GetData("girl_gift", id);
        XmlData girl = girlList.Get(girl_id);
        // This gift column chooses the reaction, with zero giving peace, positive happy and
        // negative bad, and the same value is added as bonus affection; girls missing from the
        // dictionary get the chat but no affection change.
        num = gift.GetInt("girl" + girl_id);
        int man_chat = gift.GetInt("man_dialogue");
        //查看选项对应的喜爱度的奖励数值并播放对应的对话
        if (num == 0)
        {
            string peace = girl.GetString("peace_dialogue");
            chat_manager.InstanceChatManager.start_chat(man_chat, ReadXml.GetRandomID("chat", "type", peace), 8000000);
        }
        else if (num > 0)
        {
            string happy = girl.GetString("happy_dialogue");
            chat_manager.InstanceChatManager.start_chat(man_chat, ReadXml.GetRandomID("chat", "type", happy), 8000001);
        }
        else
        {
            string bad = girl.GetString("bad_dialogue");
            chat_manager.InstanceChatManager.start_chat(man_chat, ReadXml.GetRandomID("chat", "type", bad), 8000002);
        }
        //奖励相应的喜爱度
        if (girlmanager.InstanceGirlmanager.GirlsDictionary.ContainsKey(girl_id))
        {
            // Affection gains bonus plus base_loving, capped at the gift's max_loving or at what
            // she had if that is higher; e.g. 70 + 5 + 10 with a cap of 80 gives 80, and 90 stays 90.
            int loving = girlmanager.InstanceGirlmanager.GirlsDictionary[girl_id];
            girlmanager.InstanceGirlmanager.GirlsDictionary[girl_id] = Mathf.Min(loving + num + gift.GetInt("base_loving"), Mathf.Max(loving, gift.GetInt("max_loving")));
            CheckAchievement();
        }
    }

    private void CheckAchievement()
    {
        // The dictionary is non-empty here because effect calls this only after finding the girl,
        // so Max has a value.
        if (girlmanager.InstanceGirlmanager.GirlsDictionary
            .Values
            .Max() > ReadXml.GetAchievement("Love is like tide"))
        {
            global_data.InstanceGlobalData.SetAchievement("Love is like tide");
        }
        var tobreak = ReadXml.GetAchievement("Sister master");
        // Sister master needs every girl at or above its threshold, and a single girl below it
        // returns early.
        foreach (var item in girlmanager.InstanceGirlmanager.GirlsDictionary)
        {
            if (item.Value < tobreak)
            {
                return;
            }
        }
        global_data.InstanceGlobalData.SetAchievement("Sister master");

    }

    public void add_alert()
    {
        girlmanager.InstanceGirlmanager.alertness += UnityEngine.Random.Range(20, 45);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Awake has already loaded the prefabs and found the children that refresh uses.
        close.onClick.AddListener(() =>
        {
            Destroy(gameObject);
        });
        lib_ui.open_panel(gameObject,true);
        refresh();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
