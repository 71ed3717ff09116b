/*
 * Runs a trick show panel. Start takes the grandparent as the panel, and init spawns one button
 * per learned trick and wires the outer give-up button. Picking a trick records it, rolls a score
 * and opens a confirm dialog. Confirming plays a chain of chats, then show_screen and
 * big_one_process compare the score with the show's base and high scores before over tears the
 * panel down and grants the reward. The myscore field carries the roll between these stages.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class starshow_trick : MonoBehaviour {

    /// <summary>
    /// Prefab instantiated once per learned trick; it must carry trick and Button components.
    /// </summary>
    public GameObject TrickGameObject;
    /// <summary>
    /// Dialog prefab used by confirm and lost, which look up its Text, close and Button children.
    /// </summary>
    public GameObject ConfirmGameObject;
    /// <summary>
    /// Overwritten in Start with the grandparent, which must contain the bg skeleton and the
    /// screen_star child.
    /// </summary>
    public GameObject PanelGameObject;
    /// <summary>
    /// Rolled in confirm and read again in big_one_process for the high-score check.
    /// </summary>
    public int myscore = 0;

    /// <summary>
    /// Copied into action_manager's Current_reward in the confirm button handler, after the chat
    /// chain is started.
    /// </summary>
    public int current_reward;

    public void init()
    {
        StartCoroutine(showbgspine());

        // The dictionary key is the trick id, used both for the XML lookup and for the click
        // handler.
        foreach (KeyValuePair<int,trick> item in trick_manager.InstanceManager.LearnedTricks)
        {
            print(item.Key);
            GameObject action_gameobject = GameObject.Instantiate(TrickGameObject, gameObject.transform.position, Quaternion.identity, this.gameObject.transform);

            action_gameobject.GetComponent<trick>().createItem_starshow(item.Key);
            

            XmlData data = ReadXml.GetData("trick", item.Key);

            int starshow_learn = data.GetInt("starshow_learn");
            int starshow_charm = data.GetInt("starshow_charm");
            int starshow_weird = data.GetInt("starshow_weird");
            int starshow_shock = data.GetInt("starshow_shock");

            // Indexed by starshow_type, so the order learn, charm, weird, shock must match the
            // stat order of the switch in confirm; a type outside 0 to 3 throws here.
            int[] starshow_types = { starshow_learn, starshow_charm, starshow_weird, starshow_shock };

            action_gameobject.GetComponent<trick>().value = starshow_types[action_manager.Instance.starshow_type];
            

            // The id is read from the spawned trick component when the button is clicked.
            action_gameobject.GetComponent<Button>().onClick.AddListener(delegate {
                confirm(action_gameobject.GetComponent<trick>().id);
            });
        }
        // The give-up button sits two levels up from this object, beside the trick list.
        transform.parent.parent.Find("Button").GetComponent<Button>().onClick.AddListener(delegate {
            lost(1);
        });
    }

    /// <summary>
    /// Plays play on the bg skeleton, waits one second, then switches to done. After each change bg
    /// is switched off and on with startingLoop set, so it goes through its enable handling again
    /// with the new animation.
    /// </summary>
    private IEnumerator showbgspine()
    {
        lzhspine.change_anim_ui(PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>(), PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>().SkeletonDataAsset, "play");
        PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>().startingLoop = true;
        PanelGameObject.transform.Find("bg").gameObject.SetActive(false);
        PanelGameObject.transform.Find("bg").gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        lzhspine.change_anim_ui(PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>(), PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>().SkeletonDataAsset, "done", true);
        PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>().startingLoop = true;
        PanelGameObject.transform.Find("bg").gameObject.SetActive(false);
        PanelGameObject.transform.Find("bg").gameObject.SetActive(true);
    }

    /// <summary>
    /// Remove followed by Add stores true for id whether or not the key already existed, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void confirm(int id)
    {
        record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.Remove(id);
        record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.Add(id, true);
        GameObject obj = GameObject.Instantiate(ConfirmGameObject, this.gameObject.transform.parent.transform.parent.transform.position, Quaternion.identity, this.gameObject.transform.parent.transform.parent.transform);
        lib_ui.open_panel(obj, true);

        XmlData data =  ReadXml.GetData("trick", id);

        XmlData starData = ReadXml.GetData("starshow", action_manager.Instance.current_starshow_id);

        var trickName = data.GetString("name");
        obj.transform.Find("Text").GetComponent<Text>().text = string.Format(ReadXml.GetString("StartTrick_CheckChoose"), trickName);

        obj.transform.Find("close").GetComponent<Button>().onClick.AddListener(delegate
        {
            GameObject.Destroy(obj);
        });

        // ap_mod is the ceiling of the stat that matches the show type divided by 200. For
        // example, Charm 450 gives ceil(2.25) = 3. A type outside the switch leaves it at 0.
        int ap_mod = 0;
        switch (action_manager.Instance.starshow_type)
        {
            case 0:
                ap_mod = Mathf.CeilToInt(player_data.Instance.Iq / 200f);
                break;
            case 1:
                ap_mod = Mathf.CeilToInt(player_data.Instance.Charm / 200f);
                break;
            case 2:
                ap_mod = Mathf.CeilToInt(player_data.Instance.Imagination / 200f);
                break;
            case 3:
                ap_mod = Mathf.CeilToInt(player_data.Instance.Memory / 200f);
                break;
        }

        // The score is ceil(starshow_value times a random factor between 0.75 and 1.25, plus
        // ap_mod). For example, value 100, factor 0.9 and ap_mod 3 give ceil(93) = 93. The local
        // shadows the field, and the closures below use the local.
        int myscore = Mathf.CeilToInt(ReadXml.GetData("trick", id).GetInt("starshow_value") * Random.Range(0.75f, 1.25f) + ap_mod);
        this.myscore = myscore;
        print(myscore);
        // Current_reward starts at 0 for this attempt. The confirm click overwrites it, and so do
        // the score branches.
        action_manager.Instance.Current_reward = 0;
        obj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Hides the trick list and the give-up button so that neither can be used while the
            // chats play.
            this.gameObject.transform.parent.gameObject.SetActive(false);
            this.gameObject.transform.parent.parent.Find("Button").gameObject.SetActive(false);
            // Chats 620000 to 620005 are nested, each started from the previous one's callback.
            // The calls for 620001, 620002 and 620003 also pass formatted lines naming the show's
            // players, or this player and the chosen trick.
            chat_manager.InstanceChatManager.start_chat(620000, 0, 0, delegate
            {
                chat_manager.InstanceChatManager.start_chat(620001, 0, 0, delegate
                {
                    chat_manager.InstanceChatManager.start_chat(620002, 0, 0, delegate
                    {
                        chat_manager.InstanceChatManager.start_chat(620003, 0, 0, delegate
                        {
                            chat_manager.InstanceChatManager.start_chat(620004, 0, 0, delegate
                            {
                                chat_manager.InstanceChatManager.start_chat(620005, 0, 0, delegate
                                {
                                    string act;
                                    string performer;

                                    // A middle result must be strictly above base_score and at
                                    // most high_score. With base 50 and high 100, a score of 80
                                    // qualifies, while 50 and 101 do not. Scores above high_score
                                    // also take the else path here and are rewarded later in
                                    // big_one_process.
                                    if(myscore > starData.GetInt("base_score") && myscore <= starData.GetInt("high_score"))
                                    {
                                        player_data.Instance.Wisdom += 200;
                                        player_data.Instance.Face += 100;
                                        action_manager.Instance.Current_reward = 1;

                                        act = trickName;
                                        performer = player_data.Instance.self_name;

                                        global_data.InstanceGlobalData.SetAchievement("First-handed");

                                    }
                                    else
                                    {
                                        act = starData.GetString("base_player");
                                        performer = starData.GetString("base_name");
                                    }

                                    // act goes to show_screen's name text, and performer goes to
                                    // its person text.
                                    show_screen(ReadXml.GetString("StartTrick_Potential"), act, performer, delegate 
                                    {
                                        // Chat 620004 is reused here with the congratulation text
                                        // before the big-reward stage.
                                        chat_manager.InstanceChatManager.start_chat(620004, 0, 0, delegate
                                        {
                                            big_one_process(id);
                                        }, ReadXml.GetString("StartTrick_Congratulation"));
                                    });
                                });
                            });
                        }, string.Format(ReadXml.GetString("StartTrick_End1"), player_data.Instance.self_name, trickName));
                    }, string.Format(ReadXml.GetString("StartTrick_End2"), starData.GetString("player2")));
                }, string.Format(ReadXml.GetString("StartTrick_End3"), starData.GetString("player1")));
            });

            action_manager.Instance.Current_reward = current_reward;
            
            // The dialog is destroyed right after the chain starts; none of the nested callbacks
            // refer to obj.
            GameObject.Destroy(obj);
        });
    }

    /// <summary>
    /// Fills the screen_star title, name and person texts, shows the panel, restarts bg and plays
    /// play once without looping. The callback given to change_anim_ui shows screen_star again and
    /// then runs action if one was passed.
    /// </summary>
    public void show_screen(string title, string name, string belonger, begintalkoverAction action = null)
    {
        GameObject obj = PanelGameObject.gameObject.transform.Find("screen_star").gameObject;
        obj.transform.Find("title").GetComponent<Text>().text = title;
        obj.transform.Find("name").GetComponent<Text>().text = name;
        obj.transform.Find("person").GetComponent<Text>().text = belonger;
        obj.SetActive(true);

        PanelGameObject.transform.Find("bg").gameObject.SetActive(false);
        PanelGameObject.transform.Find("bg").gameObject.SetActive(true);

        lzhspine.change_anim_ui(PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>(), PanelGameObject.transform.Find("bg").GetComponent<SkeletonGraphic>().SkeletonDataAsset, "play", false, delegate
        {
            obj.SetActive(true);
            if (action != null)
            {
                action();
            }
        });
    }

    /// <summary>
    /// Second stage: hides screen_star, plays a random chat of type 630001 and then 620006, and
    /// shows the big-reward screen. Both branches end in over.
    /// </summary>
    public void big_one_process(int id)
    {
        PanelGameObject.gameObject.transform.Find("screen_star").gameObject.SetActive(false);

        XmlData starData = ReadXml.GetData("starshow", action_manager.Instance.current_starshow_id);

        chat_manager.InstanceChatManager.start_chat(ReadXml.GetRandomID("chat", "type", 630001.ToString()), 0, 0 ,delegate 
        {
            chat_manager.InstanceChatManager.start_chat(620006, 0, 0, delegate
            {
                // Uses the field stored in confirm. Only a score strictly above high_score names
                // the player as the winner; otherwise the show's own high player and name are
                // shown.
                if (myscore > starData.GetInt("high_score"))
                {
                    player_data.Instance.Wisdom += 500;
                    player_data.Instance.Face += 200;
                    action_manager.Instance.Current_reward = 2;

                    player_data.Instance.starBigAwardCount++;

                    global_data.InstanceGlobalData.SetAchievement("Who are you?");

                    show_screen(ReadXml.GetString("StartTrick_BigReward"), ReadXml.GetData("trick", id).GetString("name"), player_data.Instance.self_name, delegate
                    {
                        over();
                    });
                }
                else
                {
                    show_screen(ReadXml.GetString("StartTrick_BigReward"), starData.GetString("high_player"), starData.GetString("high_name"), delegate
                    {
                        over();
                    });
                }
            });
        });
    }

    /// <summary>
    /// Runs after chat 640001. Unity's Destroy takes effect at the end of the frame, so reward and
    /// the guide check below still run after the panel's container is queued for removal.
    /// </summary>
    public void over()
    {
        chat_manager.InstanceChatManager.start_chat(640001, 0, 0, delegate
        {
            GameObject.Destroy(this.gameObject.transform.parent.parent.gameObject);
            action_manager.Instance.reward();

            // Guide chat 25001 plays only in generation 1, on the round equal to
            // starshow_talk_round, and only once, because is_guide_starshow is then set.
            if (player_data.Instance.Round_current == player_data.starshow_talk_round && player_data.Instance.Generations == 1 && !guide_manager.InstanceGuideManager.is_guide_starshow)
            {
                chat_manager.InstanceChatManager.start_chat(25001);
                guide_manager.InstanceGuideManager.is_guide_starshow = true;
            }
        });
    }

    /// <summary>
    /// Opens a give-up dialog under the same grandparent as confirm's dialog. Close removes only
    /// the dialog, while confirming destroys that grandparent and the dialog with it, without
    /// calling reward.
    /// </summary>
    public void lost (int id)
    {
        GameObject obj = GameObject.Instantiate(ConfirmGameObject, this.gameObject.transform.parent.transform.parent.transform.position, Quaternion.identity, this.gameObject.transform.parent.transform.parent.transform);
        obj.transform.Find("Text").GetComponent<Text>().text = ReadXml.GetString("StartTrick_GiveUp");

        obj.transform.Find("close").GetComponent<Button>().onClick.AddListener(delegate
        {
            GameObject.Destroy(obj);
        });
        obj.transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate
        {
            GameObject.Destroy(obj.transform.parent.gameObject);
        });
    }

    /// <summary>
    /// PanelGameObject must be set before init, because StartCoroutine runs showbgspine up to its
    /// first yield at once, and that part already reads the panel's bg.
    /// </summary>
    void Start () {
        PanelGameObject = transform.parent.parent.gameObject;
        init();
    }
}
