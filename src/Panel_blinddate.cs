/*
 * Runs a blind-date minigame panel. On start it types two intro lines into a Text with DOTween,
 * then fills three choice cards from generated candidates. Picking a card runs a ten-second slider
 * with changing Spine animations, then rolls against that candidate's win rate and plays a chain
 * of typed win or lose lines. Each text step waits for a click on the panel's own Button before
 * running its continuation, so the nested callbacks fix the order. The last step reveals the next
 * button, which offers either another round or a new generation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameAnalyticsSDK;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Panel_blinddate : MonoBehaviour
{
    /// <summary>
    /// Backing list created on first access. ChooseClassmate can put one entry at index 0,
    /// create_blinddates appends random ones, and the cards read indices 0 to 2.
    /// </summary>
    private List<blinddate> blinddates;

    public List<blinddate> Blinddates
    {
        get
        {
            if (blinddates == null)
            {
                blinddates = new List<blinddate>();
            }
            return blinddates;
        }
        set { blinddates = value; }
    }

    private GameObject nextButton;

    public GameObject WinGameObject;
    public GameObject LoseGameObject;
    public GameObject DatinGameObject;

    private SkeletonGraphic myGraphic;

    /// <summary>
    /// Looping animation names handed to syvenex_lib.GetNoRepetInList for the intermediate stages
    /// of a date.
    /// </summary>
    private List<string> AnimationNameList = new List<string>()
    {
        "chidacan",
        "guangjie",
        "kaihei",
        "memeda",
        "sinian",
    };

    void Awake()
    {
        // The child named "Button" stays wired to NextRound for the panel's lifetime; win_process
        // and bad_process only make it visible.
        nextButton = transform.Find("Button").gameObject;
        EventTriggerListener.Get(nextButton).onClick = (go =>
        {
            NextRound();
        });
    }

    /// <summary>
    /// Shows a confirm dialog. Confirm calls GameBegin, and deny sets the NewGamePlus pref and
    /// starts a generation. Both branches turn off the button's raycastTarget so it can't reopen
    /// the dialog.
    /// </summary>
    void NextRound()
    {
        CheckString nextReward = new CheckString(ReadXml.GetString("Record_NextRound"), ReadXml.GetString("Record_NextRoundRecord"), ReadXml.GetString("Continue"), ReadXml.GetString("Record_BackMainMenu"));
        EventTriggerListener.VoidDelegate confirm = new EventTriggerListener.VoidDelegate((go1) =>
        {
            global_data.InstanceGlobalData.GameBegin();
            nextButton.GetComponent<Image>().raycastTarget = false;
        });

        EventTriggerListener.VoidDelegate deny = new EventTriggerListener.VoidDelegate((go2) =>
        {
            PlayerPrefs.SetInt("NewGamePlus", 1);
            end_panel_info.generation_start();
            nextButton.GetComponent<Image>().raycastTarget = false;
        });

        UIManager.instance.panelStack.Clear();
        UIManager.instance.ShowCheckPanel(nextReward, confirm, deny);
    }


    public void init()
    {
        gameObject.transform.Find("Panel_choose").gameObject.SetActive(false);
        gameObject.transform.Find("next").gameObject.SetActive(false);
        // Hides the cards and the "next" marker, then types the start line and the description one
        // after the other, each waiting for a click, before opening the choice panel.
        showtext(ReadXml.GetString("Blinddate_Start"), () =>
        {
            showtext(ReadXml.GetString("Blinddate_ChooseDesc"), () =>
            {
                show_choose_panel();
            });
        });
    }

    public delegate void mydelegate();

    /// <summary>
    /// Clearing the text and the click listeners first keeps a step still pending from an earlier
    /// call from firing while the new text types over one second.
    /// </summary>
    public void showtext(string text, mydelegate aMydelegate)
    {
        Text aText = transform.Find("Text").GetComponent<Text>();
        aText.text = String.Empty;
        gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        
        // Only once typing ends does the panel accept a click. The listener removes itself, clears
        // the text and hides the marker before running the continuation, so each click advances
        // exactly one step. A null continuation ends the chain.
        aText.DOText(text, 1).OnComplete(() =>
        {
            transform.Find("next").gameObject.SetActive(true);
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                GetComponent<Button>().onClick.RemoveAllListeners();
                aText.text = string.Empty;
                transform.Find("next").gameObject.SetActive(false);
                aText.text = String.Empty;
                if (aMydelegate != null)
                {
                    aMydelegate();
                }
            });

        });
    }

    /// <summary>
    /// Fills the i-th existing child of Panel_choose rather than creating a new object. The lambda
    /// captures i so win_process can tell the classmate card (index 0) from the others.
    /// </summary>
    public void create_panel(int i)
    {
        blinddate prefab_blindate = Blinddates[i];
        
        GameObject newpanel = transform.Find("Panel_choose").GetChild(i).gameObject;
        newpanel.name = prefab_blindate.id.ToString();
        newpanel.transform.Find("name").GetComponent<Text>().text = prefab_blindate.name;
        newpanel.transform.Find("desc").GetComponent<Text>().text = prefab_blindate.desc;
        newpanel.transform.Find("winrate").GetComponent<Text>().text =
            ReadXml.GetString("FaceReward_SuccessRate") + prefab_blindate.base_winrate + "%";

        newpanel.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            print(prefab_blindate.name);
            start_dating(prefab_blindate, i);
        });
    }

    private void start_dating(blinddate myBlinddate, int i)
    {
        // The slider tween from its current value to 1 takes 10 seconds. Its completion rolls the
        // outcome and destroys the date object, while the coroutine started below changes
        // animations over the same ten seconds.
        GameObject datinGameObject = Instantiate(DatinGameObject, transform);
        myGraphic = datinGameObject.transform.Find("spine").GetComponent<SkeletonGraphic>();
        datinGameObject.transform.Find("Slider").GetComponent<Slider>().DOValue(1, 10).OnComplete(() =>
        {
            if (is_condition(myBlinddate.base_winrate))
            {
                win_process(myBlinddate, i);
            }
            else
            {
                bad_process();
            }

            Destroy(datinGameObject);
        });
        StartCoroutine(changespinEnumerator(datinGameObject, myBlinddate));
        // Hiding the cards stops a second candidate from being chosen while a date is running.
        gameObject.transform.Find("Panel_choose").gameObject.SetActive(false);
    }

    IEnumerator changespinEnumerator(GameObject datinGameObject, blinddate myBlinddate)
    {
        // Ten one-second steps line up with the slider's 10 seconds. A random animation is set at
        // seconds 0, 2, 4 and 6, and "qiuhun" at second 8. Initialize(true) resets the skeleton
        // before each change.
        for (int j = 0; j < 10; j++)
        {
            if (j == 8)
            {
                print("qiuhun");
                myGraphic.Initialize(true);
                lzhspine.change_anim_ui2(myGraphic, myGraphic.SkeletonDataAsset, "qiuhun", true);
            }

            if (j == 0 || j == 2 || j == 4 || j == 6)
            {
                myGraphic.Initialize(true);
                string anim_name = syvenex_lib.GetNoRepetInList(AnimationNameList);
                lzhspine.change_anim_ui2(myGraphic, myGraphic.SkeletonDataAsset, anim_name, true);
            }


            yield return new WaitForSeconds(1);
        }
    }


    public void show_choose_panel()
    {
        transform.Find("Panel_choose").gameObject.SetActive(true);

        create_blinddates();

        for (int i = 0; i < 3; i++)
        {
            create_panel(i);
        }
    }

    public bool is_condition(int winrate)
    {
        int result = UnityEngine.Random.Range(0, 100);

        print(result);
        // Range(0, 100) gives 0 to 99, so a winrate of 30 succeeds on 30 of 100 values and a
        // winrate of 0 never wins.
        if (result < winrate)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only acts when the list is still empty, so the classmate always takes index 0. For a boy it
    /// picks the key with the highest value in GirlsDictionary, which must hold at least one entry.
    /// Otherwise it takes BoysManager's top loving entry.
    /// </summary>
    void ChooseClassmate()
    {
        if (Blinddates.Count == 0)
        {
            if (record_manager.InstanceManagerRecord.IsBoy())
            {
                int maxPopGirl = girlmanager.InstanceGirlmanager.GirlsDictionary.Keys.Select(x =>
                        new Pair<int, int>(x,
                            girlmanager.InstanceGirlmanager.GirlsDictionary[x])).OrderByDescending(x => x.y)
                    .First().x;
                blinddate aBlinddate = blinddate.create(maxPopGirl);
                // The win rate is the popularity value capped at 80: a value of 95 gives 80 and a
                // value of 40 gives 40.
                aBlinddate.base_winrate = Mathf.Min(80, girlmanager.InstanceGirlmanager.GirlsDictionary[maxPopGirl]);
                Blinddates.Add(aBlinddate);
                GameAnalytics.NewDesignEvent(begin_analytic.GirlMostPop + maxPopGirl);
            }
            else
            {
                int maxPopBoy = BoysManager.Instance.GetMaxLoving(1)[0];
                blinddate aBlinddate = blinddate.create(maxPopBoy);
                aBlinddate.base_winrate = Mathf.Min(80, BoysManager.Instance.BoysDictionary[maxPopBoy].loving);
                Blinddates.Add(aBlinddate);
            }
        }
    }

    public void create_blinddates()
    {
        ChooseClassmate();
        // Candidates come from the "blinddate" table rows whose type is "1" for a boy player and
        // "3" otherwise.
        string blindDate_type = (record_manager.InstanceManagerRecord.IsBoy() ? "1" : "3");
        List<int> idlist = ReadXml.GetIDList("blinddate", "type", blindDate_type);
        print(idlist.Count);

        // Range(int,int) excludes the upper bound, so every id in the list can be drawn; idlist
        // needs an entry for each draw below.
        int result = UnityEngine.Random.Range(0, idlist.Count);
        Blinddates.Add(blinddate.create(idlist[result]));
        // Removing each drawn id keeps the two random candidates distinct.
        idlist.RemoveAt(result);

        int result2 = UnityEngine.Random.Range(0, idlist.Count);
        Blinddates.Add(blinddate.create(idlist[result2]));
        idlist.RemoveAt(result2);

        // A third random card is drawn only when no classmate was added. With a classmate the
        // count is already 3 here (classmate plus two), so the three cards are always filled.
        if (Blinddates.Count <= 2)
        {
            int result3 = UnityEngine.Random.Range(0, idlist.Count);
            Blinddates.Add(blinddate.create(idlist[result3]));
        }
        print(Blinddates.Count);
    }

    public void win_process(blinddate myBlinddate, int i)
    {
        // Index 0 is the classmate card. Winning it records that classmate as mother or father
        // depending on the player's gender.
        if (i == 0)
        {
            if (record_manager.InstanceManagerRecord.IsBoy())
            {
                player_data.Instance.mother_id = Blinddates[i].id;
            }
            else
            {
                player_data.Instance.father_id = Blinddates[i].id;
            }

            record_manager.InstanceManagerRecord.CurrentRecord.loverType = LoverType.Classmate;
        }
        else
        {
            record_manager.InstanceManagerRecord.CurrentRecord.loverType = LoverType.BlindDate;
        }

        // The candidate's five round bonuses are added to the current record's family totals and
        // saved before any result text appears.
        record_manager.InstanceManagerRecord.CurrentRecord.family_IQ_round += myBlinddate.IQ_round;
        record_manager.InstanceManagerRecord.CurrentRecord.family_EQ_round += myBlinddate.EQ_round;
        record_manager.InstanceManagerRecord.CurrentRecord.family_ImaginationRound += myBlinddate.imagination_round;
        record_manager.InstanceManagerRecord.CurrentRecord.family_MemoryRound += myBlinddate.memory_round;
        record_manager.InstanceManagerRecord.CurrentRecord.family_StaminationRound += myBlinddate.stamination_round;
        record_manager.InstanceManagerRecord.save_data();

        string success1 = ReadXml.GetString("Blinddate_Success1");
        string success2 = ReadXml.GetString("Blinddate_Success2");
        string success3 = ReadXml.GetString("Blinddate_Success3");

        end_panel_info.reset_record();

        // Blinddate_Result is formatted with five arguments in the order IQ, EQ, imagination,
        // memory and stamination.
        string result = string.Format(ReadXml.GetString("Blinddate_Result"),
            myBlinddate.IQ_round, myBlinddate.EQ_round, myBlinddate.imagination_round, myBlinddate.memory_round,
            myBlinddate.stamination_round);

        WinGameObject.SetActive(true);
        showtext(success1, () =>
        {
            showtext(success2, () =>
            {
                showtext(result, () =>
                {
                    showtext(success3, () =>
                    {
                        showtext(ReadXml.GetString("Record_Continue"), null);
                        // The next button appears only after the player clicks through the success
                        // lines and the continue line has been typed.
                        nextButton.SetActive(true);
                    });
                });
            });
        });
    }


    public void bad_process()
    {
        // A failed date changes nothing on the record before saving, and then plays four fail
        // lines before the same continue step.
        LoseGameObject.SetActive(true);
        record_manager.InstanceManagerRecord.save_data();
        string fail1 = ReadXml.GetString("Blinddate_Fail1");
        string fail2 = ReadXml.GetString("Blinddate_Fail2");
        string fail3 = ReadXml.GetString("Blinddate_Fail3");
        string fail4 = ReadXml.GetString("Blinddate_Fail4");

        end_panel_info.reset_record();
        showtext(fail1, () =>
        {
            showtext(fail2, () =>
            {
                showtext(fail3, () =>
                {
                    showtext(fail4, () =>
                    {
                        showtext(ReadXml.GetString("Record_Continue"), null);
                        nextButton.SetActive(true);
                    });
                });
            });
        });

    }


    void Start()
    {
        // init starts the intro before Win/LoseGameObject are looked up. That order holds because
        // those objects are only used after a date's ten-second slider completes.
        init();

        WinGameObject = transform.Find("win").gameObject;
        LoseGameObject = transform.Find("lose").gameObject;
    }


    void Update()
    {
    }
}
