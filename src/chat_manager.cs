/*
 * Shows a chat line in a panel created under this object and chains lines into conversations.
 * start_chat reads a chat XML row and builds the panel: portrait, speaker name, background and
 * optional effects. It then types the text with a DOTween DOText tween. When no parent transform
 * is given, the tween's completion stores the follow-up state in shared fields, shows "next" and
 * wires the panel button. A click on the panel or the space key then runs OnChatComplete. It
 * destroys the panel and starts the next line from the next/next2 arguments or the row's next_id;
 * if there is none, it calls the completion callback. Last, it applies the row's effect. Each
 * completed line overwrites those shared fields.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class chat_manager : MonoBehaviour
{
    /// <summary>
    /// Backing field for InstanceChatManager; Start sets it, and the getter fills it by a scene
    /// search when it is still empty.
    /// </summary>
    private static chat_manager instanceChatManager;

    /// <summary>
    /// Returns the instance set in Start; before that, the getter looks up the one in the scene.
    /// </summary>
    public static chat_manager InstanceChatManager
    {
        get
        {
            if (instanceChatManager == null)
            {
                instanceChatManager = FindObjectOfType<chat_manager>();
            }
            return instanceChatManager;
        }
        set
        {
            instanceChatManager = value;
        }
    }

    /// <summary>
    /// The panel prefab; if it is unassigned, start_chat loads it from Resources on first use.
    /// </summary>
    public GameObject PanelGameObject;
    public GameObject LovinggoodGameObject;
    public GameObject LovingbadGameObject;
    /// <summary>
    /// The six base portrait names. An image's position in this list picks the column in
    /// chatPlayerLists and chatDaughterLists.
    /// </summary>
    private List<string> chatPlayerList = new List<string> { "chat_player",
        "chat_player_a","chat_player_b", "chat_player_c", "chat_player_d","chat_player_e" };
    /// <summary>
    /// One row per growth stage, five in all, and six columns matching chatPlayerList. The first
    /// three rows repeat a single name, so all variants share one portrait at those stages.
    /// </summary>
    private List<string>[] chatPlayerLists = new List<string>[5] {
        new List<string> { "chat_player3",
        "chat_player3", "chat_player3", "chat_player3", "chat_player3","chat_player3" },
        new List<string> { "chat_player7",
        "chat_player7", "chat_player7", "chat_player7", "chat_player7","chat_player7" },
        new List<string> { "chat_player10",
        "chat_player10", "chat_player10", "chat_player10", "chat_player10","chat_player10" },
        new List<string> { "chat_player13",
        "chat_player13_a", "chat_player13_b", "chat_player13_c",
        "chat_player13_d","chat_player13_e" },
        new List<string> { "chat_player16",
        "chat_player16_a", "chat_player16_b", "chat_player16_c",
        "chat_player16_d","chat_player16_e" }
    };
    /// <summary>
    /// Only the second and third rows differ from chatPlayerLists, adding _a and _b variants.
    /// </summary>
    private List<string>[] chatDaughterLists = new List<string>[5] {
        new List<string> { "chat_player3",
        "chat_player3", "chat_player3", "chat_player3", "chat_player3","chat_player3" },
        new List<string> { "chat_player7",
        "chat_player7_a", "chat_player7_b", "chat_player7","chat_player7","chat_player7" },
        new List<string> { "chat_player10",
        "chat_player10_a", "chat_player10_b", "chat_player10", "chat_player10","chat_player10" },
        new List<string> { "chat_player13",
        "chat_player13_a", "chat_player13_b", "chat_player13_c",
        "chat_player13_d","chat_player13_e" },
        new List<string> { "chat_player16",
        "chat_player16_a", "chat_player16_b", "chat_player16_c",
        "chat_player16_d","chat_player16_e" }
    };
    private const string imagePath = "UI/Main_ui/chat/";

    /// <summary>
    /// effectId and nextId are copied from the row when typing ends and used by OnChatComplete.
    /// </summary>
    private int effectId;
    private int nextId;

    /// <summary>
    /// Follow-up arguments saved when typing ends, so the click or space handler can continue the
    /// chain.
    /// </summary>
    private int next;
    private int next2;
    private GameObject aGameObject;
    private begintalkoverAction completeAction;

    /// <summary>
    /// next and next2 queue up to two explicit follow-up lines, and completeAction runs when the
    /// chain ends. newtext replaces the row's text, and param fills {0} in it. With
    /// parentTransform, the panel is reparented and gets no continuation.
    /// </summary>
    public void start_chat(int id, int next = 0, int next2 = 0,
        begintalkoverAction completeAction = null, String newtext = null,
        Transform parentTransform = null,string param="")
    {
        if (PanelGameObject == null)
        {
            PanelGameObject = Resources.Load("UIpanel/Panel_chat") as GameObject;
            Debug.Log("PanelGameObject" + PanelGameObject);
        }
        if (transform == null)
        {
            Debug.Log("transform" + transform);
        }
        // This local shadows the aGameObject field; the field is assigned only in the completion
        // callback.
        var aGameObject = Instantiate(PanelGameObject, transform.position,
            Quaternion.identity, transform);
        aGameObject.transform.Find("next").gameObject.SetActive(false);
        var chatData = ReadXml.GetData("chat", id);
        var imageId = chatData.GetString("image", true);
        // loving_effect "1" adds the good effect and "2" the bad one; either is destroyed after
        // one second.
        if (chatData.GetString("loving_effect") == "1")
        {
            var effect = Instantiate(LovinggoodGameObject, aGameObject.gameObject.transform.position,
                Quaternion.identity, aGameObject.gameObject.transform);
            Destroy(effect, 1.0f);
        }
        if (chatData.GetString("loving_effect") == "2")
        {
            var effect = Instantiate(LovingbadGameObject, aGameObject.gameObject.transform.position,
                Quaternion.identity, aGameObject.gameObject.transform);
            Destroy(effect, 1.0f);
        }
        if (imageId == "0")
        {
            aGameObject.transform.Find("Image").gameObject.transform.GetComponent(
            typeof(Image)).GetComponent<Image>().sprite = null;
            aGameObject.transform.Find("Image").gameObject.SetActive(false);
        }
        Sprite imageFile = new Sprite();
        Vector2 position = new Vector2();
        string playerString = chatData.GetString("player", true);
        // 处理主角变化，更换图片
        if (imageId.Contains("son") || imageId.Contains("daughter"))
        {
            // Finds growth stage i and maps the image name through the tables. For example, in
            // stage 3 "chat_son_b" becomes "chat_player_b", which is column 2, then
            // "chat_player13_b", then "chat_son13_b". The image name must map to an entry of
            // chatPlayerList.
            for (int i = 0; i < player_data.GrowSort.Length - 1; i++)
            {
                if ((player_data.Instance.Round_current >=
                    player_data.GrowRounds[player_data.GrowSort[i]]) &&
                    (player_data.Instance.Round_current <
                    player_data.GrowRounds[player_data.GrowSort[i + 1]]))
                {
                    int pos = 0;
                    string tmpStr = imageId.Contains("son") ? "son" : "daughter";
                    pos = chatPlayerList.IndexOf(imageId.Replace(tmpStr, "player"));
                    string newPath = imageId.Contains("son") ? chatPlayerLists[i][pos].
                        Replace("player", tmpStr) : chatDaughterLists[i][pos].
                        Replace("player", tmpStr);
                    imageFile = (Sprite)Resources.Load(imagePath + newPath, typeof(Sprite));
                    break;
                }
            }
            // Son and daughter portraits sit on the right (x 663); all others sit on the left (x
            // -663).
            position = new Vector2(663, -540);
        }
        // 判断是否为boypanel传入
        else
        {
            // Mother and father portraits get the current record's parent id as a suffix. A boy
            // portrait gets the invited boy's id and takes his name as speaker, but only when an
            // invite id is set.
            string boyImageIdStr = imagePath + imageId;
            if (imageId.Contains("mom"))
            {
                boyImageIdStr = boyImageIdStr + "_" + record_manager.
                    InstanceManagerRecord.CurrentRecord.mother_id;
            }
            else if (imageId.Contains("father"))
            {
                boyImageIdStr = boyImageIdStr + "_" + record_manager.
                    InstanceManagerRecord.CurrentRecord.father_id;
            }
            else if (imageId.Contains("boy") && BoysManager.Instance.curInviteBoyId != 0)
            {
                boyImageIdStr = boyImageIdStr + "_" + BoysManager.Instance.curInviteBoyId;
                playerString = BoysManager.Instance.AllBoys[BoysManager.Instance.
                    curInviteBoyId].name;
            }
            imageFile = (Sprite)Resources.Load(boyImageIdStr, typeof(Sprite));
            position = new Vector2(-663, -540);
        }
        Image image = aGameObject.transform.Find("Image").GetComponent<Image>();
        RectTransform rectTransform = aGameObject.transform.Find("Image").GetComponent<RectTransform>();
        image.sprite = imageFile;
        rectTransform.anchoredPosition = position;
        // A zero-duration DOScale sets the 1.15 scale at once.
        rectTransform.DOScale(new Vector3(1.15f, 1.15f, 1.0f), 0f);
        aGameObject.transform.Find("name/Text").gameObject.
            GetComponent<Text>().text = playerString;
        aGameObject.transform.Find("Text").GetComponent<Text>().text = string.Empty;
        if (chatData.GetString("shake") == "1")
        {
            aGameObject.transform.Find("inner_bg").DOPunchScale(new Vector3(0.1f, 0.1f, 0.0f),
                0.2f, 1, 0.5f);
        }
        // Chat 20001 switches to the mother portrait and name when the record is not a father.
        if (id == 20001 && !record_manager.InstanceManagerRecord.IsFather())
        {
            imageFile = (Sprite)Resources.Load("UI/Main_ui/chat/chat_mom_0", typeof(Sprite));
            image.sprite = imageFile;
            aGameObject.transform.Find("name/Text").gameObject.
                GetComponent<Text>().text = ReadXml.GetString("ChatMother");
        }
        // Sizes the image after the last sprite change, so its size follows the final portrait.
        image.SetNativeSize();
        if (chatData.GetString("graph") == "0")
        {
            aGameObject.transform.Find("bg").gameObject.SetActive(false);
        }
        else
        {
            aGameObject.transform.Find("bg").gameObject.transform.GetComponent(
            typeof(Image)).GetComponent<Image>().sprite = (Sprite)Resources.
            Load("graph/" + chatData.GetString("graph"), typeof(Sprite));
        }
        string content;
        // Text comes from newtext first, then from the row text formatted with param. With an
        // empty param, no formatting is done, so a {0} in the row stays as it is.
        if(newtext == null)
        {
            if (param != string.Empty)
            {
                content = string.Format(chatData.GetString("text", true),param);
            }
            else
            {
                content = chatData.GetString("text", true);
            }
        }
        else
        {
            content = newtext;
        }
        // Typing takes 0.1 seconds per character, so a 30-character line takes 3 seconds at normal
        // speed.
        var aTweener = aGameObject.transform.Find("Text").gameObject.
        GetComponent<Text>().DOText(content,
        content.Length * 0.1f).SetEase(Ease.Linear);
        // The first space or click during typing runs the tween five times faster; doneclik keeps
        // it from being set again.
        bool doneclik = false;
        //添加空格对话事件
        SpaceController.SpaceAction spaceAction = delegate
        {
            if (!doneclik)
            {
                aTweener.timeScale = 5;
                doneclik = true;
            }
 
        };
        SpaceController.Instance.SetAction(spaceAction);
        //末尾添加点击
        aTweener.OnUpdate(delegate
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!doneclik)
                {
                    aTweener.timeScale = 5;
                    doneclik = true;
                }
            }
        });
        // A nonzero add_task is added when the line starts, before typing ends, and a
        // refresh_ui_data message follows.
        int taskId = chatData.GetInt("add_task", true);
        if (taskId != 0)
        {
            task_manager.
            InstancManager.add_task(taskId);
            MessageCenter.sendMessage("refresh_ui_data", null);
        }

        if (parentTransform == null)
        {
            // Only this branch sets isOnComplete and stores the follow-up state, so only panels
            // without a parent respond to space or a click to continue.
            aTweener.OnComplete(delegate
            {
                isOnComplete = true;
                aGameObject.transform.Find("next").gameObject.SetActive(true);
                effectId = chatData.GetInt("effect");
                nextId = chatData.GetInt("next_id", true);
                this.aGameObject = aGameObject;
                this.next = next;
                this.next2 = next2;
                this.completeAction = completeAction;
                aGameObject.transform.GetComponent<Button>().
                    onClick.AddListener(delegate
                    {
                        OnChatComplete();
                    });
            });

        }

        else
        {
            aTweener.OnComplete(delegate
            {
            });
            // A panel with a parent stays where it is and is drawn behind its siblings, since
            // SetAsFirstSibling puts it first.
            aGameObject.transform.parent = parentTransform;
            aGameObject.transform.SetAsFirstSibling();

        }
    }
    private void OnChatComplete()
    {
        isOnComplete = false;
        Destroy(aGameObject);
        if (next == 0)
        {
            if (nextId != 0)
            {
                start_chat(nextId, 0, 0, completeAction);
            }
            else
            {
                if (completeAction != null) completeAction();
            }
        }
        else
        {
            start_chat(next, next2, 0, completeAction);
        }
        if (effectId != 0)
        {
            effect_data.Instance.Effect(effectId, true);
        }
    }
    void Start()
    {
        // Replaces any instance the getter found earlier with this object.
        InstanceChatManager = this;
    }
    bool isOnComplete = false;
    //空格事件
    void SpaceAction() {
        if (isOnComplete)
        {
            OnChatComplete();
        }
    }
    private void Awake()
    {
        // Registers the space handler for this object's lifetime; OnDestroy removes it again.
        SpaceController.Instance.SetAction(SpaceAction);
    }
    private void OnDestroy()
    {
        SpaceController.Instance.DeleteAction(SpaceAction);
    }
}
