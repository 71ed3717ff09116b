/*
 * Runs a three-way class election minigame in which two computer-run candidates (slots 1 and 2)
 * and the human (slot 3) take turns. An opening Spine animation and then the panel's own animation
 * must finish before init attaches state, draws the stat markers and starts the first turn. Each
 * call to next advances the turn. A computer turn picks a random action through AI_choose_skill,
 * while the human turn opens skill buttons on every slot. showText re-arms the full-screen mask
 * once its text is typed, and clicking the mask calls next again or, after the last turn, end. The
 * shared stat totals drive every slider and percentage, and the final percentages decide the
 * winner and the reward.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;
public class Panel_candidate : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance of this panel.
    /// </summary>
    public static Panel_candidate InstanceCandidate;
    GameObject helpGameObject;
    GameObject descGameObject;
    Transform panel;
    Text mText;
    GameObject mask;
    public GameObject ExcuseGameObject;
    public GameObject SkillbuttonGameObject;
    GameObject openGameObject;
    GameObject waiverGameObject;
    //判断在对话时不能关闭
    bool clickedMask;
    Dictionary<string, string> Methods;
    /// <summary>
    /// total_round counts every call to next. current_round_type is the active slot number 1 to 3,
    /// and is 0 before the first turn. left_round counts the remaining full cycles.
    /// </summary>
    public int total_round;
    public int current_round_type;
    public int left_round;
    /// <summary>
    /// These are the sums of each stat across all three candidates. They are rebuilt on every
    /// refresh_candidate call and used as slider and rate denominators.
    /// </summary>
    int all_masses;
    int all_moral;
    int all_relation;
    /// <summary>
    /// end_process sets this to the candidate with the highest rate.
    /// </summary>
    candidate winnerCandidate;
    public GameObject PanelEnd;
    public GameObject ZhengGameObject;
    /// <summary>
    /// Sprite names under UI/candidate used for the whole tally marks drawn by rate_for_zheng.
    /// </summary>
    public List<string> ZhengList;
    GameObject[] player = new GameObject[3];
    candidate[] playerCandidate = new candidate[3];
    GameObject[] playerTriggerList = new GameObject[3];
    GameObject[] playerAdv = new GameObject[3];
    GameObject[] playerDisadv = new GameObject[3];
    Transform[] masses = new Transform[3];
    Transform[] moral = new Transform[3];
    Transform[] relation = new Transform[3];
    /// <summary>
    /// Indexed as property[statIndex][slot], with the outer index taken from a CandidateProperty
    /// value, so InitAdvantage can find any slot's stat row position.
    /// </summary>
    Transform[][] property = new Transform[3][];

    private void Awake()
    {
        InstanceCandidate = this;
        // The first next call keeps this at 4, so left_round takes the values 4, 3, 2, 1 and 0 for
        // three turns each, giving fifteen turns in all.
        left_round = 4;
        panel = transform.Find("Panel");
        mText = panel.Find("Text").GetComponent<Text>();
        mask = transform.Find("Mask").gameObject;
        for (int i = 0; i < 3; i++)
        {
            player[i] = panel.Find("player" + (i + 1)).gameObject;
            // The candidate component is added to the slot object itself, so refresh_candidate can
            // search the candidate's transform for the name, rate and slider children.
            playerCandidate[i] = player[i].AddComponent<candidate>();
            playerTriggerList[i] = player[i].transform.Find("trigger_list").gameObject;
            playerAdv[i] = player[i].transform.Find("Advantage").gameObject;
            playerDisadv[i] = player[i].transform.Find("Disadvantage").gameObject;
            masses[i] = player[i].transform.Find("masses");
            moral[i] = player[i].transform.Find("moral");
            relation[i] = player[i].transform.Find("relation");
        }
        // property is filled only after the loop, once the three per-stat arrays are complete.
        property[(int)CandidateProperty.masses] = masses;
        property[(int)CandidateProperty.moral] = moral;
        property[(int)CandidateProperty.relation] = relation;
        helpGameObject = panel.Find("help").gameObject;
        descGameObject = panel.Find("desc").gameObject;
        descGameObject.SetActive(false);
        // The panel stays hidden until the opening animation completes.
        panel.gameObject.SetActive(false);
        openGameObject = transform.Find("opening").gameObject;

        ZhengList = new List<string>();
        ZhengList.Add("zheng1");
        ZhengList.Add("zheng2");
        ZhengList.Add("zheng3");

        helpGameObject.GetComponent<Button>().interactable = true;
        //弹出教程
        EventTriggerListener.Get(helpGameObject).onClick = (go) =>
         {
             chat_manager.InstanceChatManager.start_chat(31001, 0, 0);
         };


        //放弃
        waiverGameObject = transform.Find("waiver").gameObject;
        // The waiver asks for confirmation through a chat and destroys the whole panel when that
        // chat ends. end's callback then skips the reward because the object is gone.
        EventTriggerListener.Get(waiverGameObject).onClick = (go) =>
         {
             chat_manager.InstanceChatManager.start_chat(58001, 0, 0, () =>
             {
                 Destroy(gameObject);
             });
         };
        // Hidden until the human's turn; open_triggerlist shows it and close_triggerlist hides it.
        waiverGameObject.SetActive(false);

        //蒙版点击事件
        EventTriggerListener.Get(mask).onClick = (go) =>
         {
             // Raycasts go off at once so later clicks pass through. clickedMask also blocks
             // repeat clicks until showText clears it.
             mask.GetComponent<Image>().raycastTarget = false;
             if (clickedMask) return;
             clickedMask = true;
             mText.text = string.Empty;
             //游戏结束
             if (left_round == 0 && current_round_type == 3)
             {
                 end();
                 return;
             }
             next();
         };

        // Maps each of the seven localized method names to its detail text. create_skill_button
        // looks up hover descriptions by these same names. Add throws if two names localize to the
        // same string.
        Methods = new Dictionary<string, string>();
        for (int i = 1; i <= 7; i++)
        {
            Methods.Add(ReadXml.GetString("Candidate_Method" + i), ReadXml.GetString("Candidate_MethodDetail" + i));
        }
    }
    private void Start()
    {
        //起始动画
        openGameObject.GetComponent<SkeletonGraphic>().AnimationState.Complete += AnimationState_open_Complete;
    }
    //初始化优势
    void InitAdvantage()
    {
        for (int i = 0; i < 3; i++)
        {
            // The largest and smallest added stat decide which rows get the advantage and
            // disadvantage markers.
            CandidateProperty maxptype = playerCandidate[i].FindMaxAdd();
            CandidateProperty minptype = playerCandidate[i].FindMinAdd();
            if (maxptype == minptype)
            {
                // If both are the same stat, the disadvantage moves to another row so the markers
                // do not overlap: index 0 becomes 1, and any other index drops by one, e.g. 2
                // becomes 1.
                minptype = (CandidateProperty)((int)minptype == 0 ? 1 : (int)minptype - 1);
            }
            // Each marker takes the x of its stat row with y set to 0.
            Vector3 maxTransform = property[(int)maxptype][i].localPosition;
            maxTransform.y = 0;
            playerAdv[i].transform.localPosition = maxTransform;
            Vector3 minTransform = property[(int)minptype][i].localPosition;
            minTransform.y = 0;
            playerDisadv[i].transform.localPosition = minTransform;
            playerAdv[i].SetActive(true);
            playerDisadv[i].SetActive(true);
        }
    }
    //初始化Candidate
    public void init()
    {
        for (int i = 0; i < 3; i++)
        {
            // Candidates receive ids 1 to 3 in slot order.
            playerCandidate[i].init(i + 1);
        }
        //设置自己的头像
        insert_self_head();
        //初始化优劣势
        InitAdvantage();
        refresh_all();
        //游戏开始
        chat_manager.InstanceChatManager.start_chat(30001, 0, 0, () =>
         {
             next();
         }, string.Format(ReadXml.GetString("Candidate_Teather"), playerCandidate[0].name));
    }

    public void insert_self_head()
    {
        for (int i = 0; i < 3; i++)
        {
            Image head = player[i].transform.Find("head").GetComponent<Image>();
            head.sprite = Resources.Load("UI/candidate/" + playerCandidate[i].head, typeof(Sprite)) as Sprite;
            head.SetNativeSize();
        }
    }
    //轮次
    public void next()
    {
        // Turns cycle through slots 1, 2 and 3, and wrapping from 3 back to 1 spends one cycle.
        // For example, type 3 with left_round 1 becomes type 1 with left_round 0.
        total_round++;
        if (current_round_type == 3)
        {
            current_round_type = 1;
            left_round--;
        }
        else
        {
            current_round_type++;
        }

        for (int i = 0; i < 3; i++)
        {
            // Every slot is reset to y 71 and unhighlighted, then only the active one is lifted 20
            // units to y 91. Because of the reset, the offset never accumulates across turns.
            player[i].transform.Find("kuang").gameObject.SetActive(false);
            player[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(player[i].GetComponent<RectTransform>().anchoredPosition.x, 71);

        }
        player[current_round_type - 1].transform.Find("kuang").gameObject.SetActive(true);
        change_pos(player[current_round_type - 1], new Vector2(0, 20));

        // Slot 3 is the human: the mask is disabled and the skill buttons open. Slots 1 and 2 act
        // at once through AI_choose_skill.
        if (current_round_type == 3)
        {
            print("open trigger");
            mask.GetComponent<Image>().raycastTarget = false;
            mText.text = ReadXml.GetString("Candidate_MyTurn");
            open_triggerlist();
        }
        else
        {
            AI_choose_skill(playerCandidate[current_round_type - 1]);
        }
    }
    void change_pos(GameObject aGameObject, Vector2 posVector2)
    {
        aGameObject.GetComponent<RectTransform>().anchoredPosition += posVector2;
    }
    public void AI_choose_skill(candidate AIcandidate)
    {
        // With even odds the candidate either boosts itself or allies, or else attacks.
        if (NumbercialDesigner.probability(50))
        {
            // rn runs from 0 to 99 and splits into quarters: 0-24 masses, 25-49 moral, 50-74
            // relation, 75-99 ally.
            int rn = UnityEngine.Random.Range(0, 100);
            print(rn);
            if (rn < 25)
            {
                AIcandidate.skill_add_masses(AIcandidate, AIcandidate);
            }
            if (rn >= 25 && rn < 50)
            {
                AIcandidate.skill_add_moral(AIcandidate, AIcandidate);
            }
            if (rn >= 50 && rn < 75)
            {
                AIcandidate.skill_add_relation(AIcandidate, AIcandidate);
            }
            if (rn >= 75)
            {
                candidate otherCandidate = new candidate();
                // The ally is whichever of the other two slots has lower masses, and ties go to
                // slot 3. For example, for slot 1, with slot 2 at 10 and slot 3 at 8, slot 3 is
                // chosen.
                if (AIcandidate.type == playerCandidate[0].type)
                {
                    otherCandidate = playerCandidate[1].masses >= playerCandidate[2].masses ? playerCandidate[2] : playerCandidate[1];
                }
                else if (AIcandidate.type == playerCandidate[1].type)
                {
                    otherCandidate = playerCandidate[0].masses >= playerCandidate[2].masses ? playerCandidate[2] : playerCandidate[0];
                }

                AIcandidate.Ally(AIcandidate, otherCandidate);
            }
        }
        else
        {
            candidate otherCandidate = new candidate();
            // playerIndex picks the other computer slot (1 when this is slot 1, else 0). That slot
            // and the human in slot 3 are then chosen with equal odds.
            int playerIndex = AIcandidate.type == playerCandidate[0].type ? 1 : 0;
            otherCandidate = NumbercialDesigner.probability(50) ? playerCandidate[playerIndex] : playerCandidate[2];
            print("attack" + otherCandidate);
            // rn 0-32 isolates, 33-65 reports, and 66-99 defames, roughly in thirds.
            int rn = UnityEngine.Random.Range(0, 100);
            if (rn < 33)
            {
                AIcandidate.isolate(AIcandidate, otherCandidate);
            }
            if (rn >= 33 && rn < 66)
            {
                AIcandidate.report(AIcandidate, otherCandidate);
            }
            if (rn >= 66)
            {
                AIcandidate.defame(AIcandidate, otherCandidate);
            }
        }
    }
    public void refresh_all()
    {
        print("refresh");
        for (int i = 0; i < 3; i++)
        {
            refresh_candidate(playerCandidate[i]);
        }
        // This Text is a direct child of the root, separate from mText under Panel, and shows the
        // remaining cycle count.
        transform.Find("Text").GetComponent<Text>().text = string.Format(ReadXml.GetString("Candidate_Remain"), left_round);
    }
    public void refresh_candidate(candidate candidate)
    {
        Text name = candidate.transform.Find("name").GetComponent<Text>();
        Text_ChangeNum rate = candidate.transform.Find("rate").GetComponent<Text_ChangeNum>();
        Slider[] sliders = { candidate.transform.Find("masses").GetComponent<Slider>(), candidate.transform.Find("moral").GetComponent<Slider>(), candidate.transform.Find("relation").GetComponent<Slider>() };
        // Totals are rebuilt from all three candidates, so each slider tweens over one second to a
        // share of the current total. For example, 30 masses out of 120 gives 0.25.
        all_masses = all_moral = all_relation = 0;
        //计算总值
        for (int i = 0; i < 3; i++)
        {
            all_masses += playerCandidate[i].masses;
            all_moral += playerCandidate[i].moral;
            all_relation += playerCandidate[i].relation;
        }
        name.text = candidate.name;
        sliders[0].DOValue(candidate.masses * 1f / all_masses, 1).OnStart(() =>
        {
            change_color_slider(sliders[0]);
        });
        sliders[1].DOValue(candidate.moral * 1f / all_moral, 1).OnStart(() =>
        {
            change_color_slider(sliders[1]);
        });
        sliders[2].DOValue(candidate.relation * 1f / all_relation, 1).OnStart(() =>
        {
            change_color_slider(sliders[2]);
        });


        Transform arrow_up = candidate.gameObject.transform.Find("up");
        SkeletonGraphic arrow_up_skeleton = arrow_up.GetComponent<SkeletonGraphic>();
        // The rate is this candidate's percentage of all stats combined, rounded. For example,
        // stats of 40, 30 and 30 against totals summing to 300 give 33.
        int new_rate = Mathf.RoundToInt(((candidate.masses + candidate.moral + candidate.relation) * 1f * 100) / (all_masses + all_moral + all_relation));
        //同一个 取消箭头
        if (candidate.rate != 0)
        {
            if (new_rate != candidate.rate)
            {
                arrow_up.gameObject.SetActive(true);
                arrow_up_skeleton.Initialize(true);
                arrow_up_skeleton.AnimationState.TimeScale = 1f;
                // A new handler is added on each change and hides the arrow when its animation
                // completes.
                arrow_up_skeleton.AnimationState.Complete += delegate (Spine.TrackEntry newEntry)
                {
                    arrow_up.gameObject.SetActive(false);
                };
                string ani_name = new_rate > candidate.rate ? "up" : "down";
                lzhspine.change_anim_ui2(arrow_up_skeleton, arrow_up_skeleton.SkeletonDataAsset, ani_name);
            }
            else
            {
                arrow_up.gameObject.SetActive(false);
            }
        }

        // The rate is stored only after the comparison, so the next refresh compares against this
        // value.
        candidate.rate = new_rate;
        rate.Change((int)candidate.rate);
        GameObject cangBackGroundGameObject = candidate.transform.Find("huabing").gameObject;
        // The huabing badge shows the excuse count, e.g. ×2, and is hidden at zero.
        cangBackGroundGameObject.SetActive(candidate.excuse_count > 0);
        if (candidate.excuse_count > 0)
        {
            cangBackGroundGameObject.transform.Find("Text").GetComponent<Text>().text = "×" + candidate.excuse_count;
        }
    }
    public void change_color_slider(Slider mySlider)
    {
        // The fill dims to a translucent blue over half a second, then moves over half a second to
        // thisColor. thisColor is therefore the final fill colour whatever it was before.
        Color thisColor = new Color(0.3f, 0.5f, 1f, 1f);
        mySlider.gameObject.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().DOColor(new Color(0.3f, 0.5f, 0.8f, 0.5f), 0.5f)
      .OnComplete(() =>
      {
          mySlider.gameObject.transform.Find("Fill Area").Find("Fill").GetComponent<Image>().DOColor(
           thisColor, 0.5f);
      });
    }
    //关闭形象旁边的手机
    public void close_triggerlist()
    {
        // Runs after each human choice, hiding every slot's list and the waiver.
        for (int i = 0; i < 3; i++)
        {
            playerTriggerList[i].SetActive(false);
        }
        waiverGameObject.SetActive(false);
    }
    //打开手机
    public void open_triggerlist()
    {
        print("open_triggerlist");
        for (int i = 0; i < 3; i++)
        {
            open_trigger(player[i], playerCandidate[i]);
        }
        waiverGameObject.SetActive(true);
    }

    public void open_trigger(GameObject playerGameObject, candidate candidate)
    {
        //大开关
        playerGameObject.transform.Find("trigger_list").gameObject.SetActive(true);
        // clear_childs removes the previous turn's buttons before this slot's list is rebuilt.
        playerGameObject.transform.Find("trigger_list").gameObject.clear_childs();

        // Type 3 is the human's own slot. It offers only the three self-boost actions, each with
        // slot 3 as both arguments.
        if (candidate.type == 3)
        {
            //加masses
            create_skill_button(
                  ReadXml.GetString("Candidate_Method1"), candidate.skill_add_masses,
                  playerGameObject,
                  playerCandidate[2], playerCandidate[2]);
            //加moral
            create_skill_button(ReadXml.GetString("Candidate_Method2")
                , candidate.skill_add_moral, playerGameObject,
                  playerCandidate[2], playerCandidate[2]);
            //加relation
            create_skill_button(ReadXml.GetString("Candidate_Method3"),
                candidate.skill_add_relation, playerGameObject,
                  playerCandidate[2], playerCandidate[2]);
        }
        else
        {
            // Other slots offer actions against that slot. Defame and report appear only while
            // this target's excuse_count is at least 1, while isolate and ally always appear. Each
            // button calls the target's method with slot 3 first and the target second.
            if (candidate.excuse_count >= 1)
            {
                //谣言
                create_skill_button(ReadXml.GetString("Candidate_Method4"),
                    candidate.defame, playerGameObject,
                      playerCandidate[2], candidate);
                //诋毁
                create_skill_button(ReadXml.GetString("Candidate_Method5"),
                    candidate.report, playerGameObject,
                      playerCandidate[2], candidate);
            }
            //孤立
            create_skill_button(ReadXml.GetString("Candidate_Method6"),
                candidate.isolate, playerGameObject,
                  playerCandidate[2], candidate);
            //结盟
            create_skill_button(ReadXml.GetString("Candidate_Method7"),
                candidate.Ally, playerGameObject,
                  playerCandidate[2], candidate);
        }
    }
    public void create_skill_button(string name, Action<candidate, candidate> myAction,
        GameObject playerGameObject, candidate c1, candidate c2)
    {
        // Each button goes under the slot's trigger_list, which open_trigger cleared beforehand.
        GameObject mySkillGameObject = Instantiate(SkillbuttonGameObject, playerGameObject.transform.Find("trigger_list"));
        Text item = mySkillGameObject.transform.Find("Text").GetComponent<Text>();
        item.text = name;
        // A click hides the description, runs the action with its bound pair, and then closes all
        // lists, so one action is taken per turn.
        EventTriggerListener.Get(item.gameObject).onClick = (go) =>
        {
            descGameObject.SetActive(false);
            myAction(c1, c2);
            close_triggerlist();
        };
        // The description is read once, when the button is built. A name missing from Methods
        // throws KeyNotFoundException here.
        string desc = Methods[name];
        EventTriggerListener.Get(item.gameObject).onEnter = (go) =>
        {
            descGameObject.transform.Find("Text").GetComponent<Text>().text = desc;
            descGameObject.gameObject.SetActive(true);
        };

        EventTriggerListener.Get(item.gameObject).onExit = (go) =>
        {
            descGameObject.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            descGameObject.gameObject.SetActive(false);
        };
    }
    /// <summary>
    /// Types the line into the speaker's talk bubble over one second and tweens its alpha to 1 over
    /// another second before hiding the bubble. It then schedules refresh_all one second later, and
    /// for types 1 to 7 plays the matching skill animation on otherCandidate, or on the speaker
    /// when none is given.
    /// </summary>
    public void show_talk(string talk, candidate playerCandidate, int type = 0, candidate otherCandidate = null)
    {
        print(talk);
        playerCandidate.transform.Find("talk").gameObject.SetActive(true); ;
        playerCandidate.transform.Find("talk").Find("Text").GetComponent<Text>().text = string.Empty;
        playerCandidate.transform.Find("talk").Find("Text").GetComponent<Text>().DOText(talk, 1f).OnComplete(
            () =>
            {
                playerCandidate.transform.Find("talk").Find("Text").GetComponent<Text>().DOFade(1f, 1f).OnComplete(() =>
                {
                    playerCandidate.transform.Find("talk").gameObject.SetActive(false);
                    StartCoroutine("refreshIenumber");
                    if (type != 0)
                    {
                        string skillanim = string.Empty;
                        switch (type)
                        {

                            case 1:
                                skillanim = "bangtongxue";
                                break;
                            case 2:
                                skillanim = "xuanchaun";
                                break;
                            case 3:
                                skillanim = "laoshi";
                                break;
                            case 4:
                                skillanim = "shengtao";
                                break;
                            case 5:
                                skillanim = "xiaobaogao";
                                break;
                            case 6:
                                skillanim = "guli";
                                break;
                            case 7:
                                skillanim = "jiemeng";
                                // Type 7 also plays on the speaker here, then again below on
                                // otherCandidate, or on the speaker again when there is none.
                                show_effect(playerCandidate, skillanim);
                                break;
                        }
                        if (otherCandidate == null)
                        {
                            show_effect(playerCandidate, skillanim);
                        }
                        else
                        {
                            show_effect(otherCandidate, skillanim);
                        }
                    }

                });
            }
        );
    }
    public void show_effect(candidate playerCandidate, string anim)
    {
        // Shows the slot's spine child and hides it when the animation completes; each call adds a
        // new Complete handler.
        SkeletonGraphic skeleton = playerCandidate.transform.Find("spine").GetComponent<SkeletonGraphic>();
        skeleton.gameObject.SetActive(true);
        skeleton.timeScale = 1;
        lzhspine.change_anim_ui(skeleton, skeleton.SkeletonDataAsset, anim);
        skeleton.AnimationState.Complete += delegate (Spine.TrackEntry a)
        {
            skeleton.gameObject.SetActive(false);
        };

    }
    /// <summary>
    /// show_talk starts this coroutine by its string name, so renaming it needs that string changed
    /// too.
    /// </summary>
    IEnumerator refreshIenumber()
    {
        yield return new WaitForSeconds(1f);
        refresh_all();
    }
    void PlayerSetActvie(bool isTrue)
    {
        for (int i = 0; i < 3; i++)
        {
            print(player[i].name);
            player[i].SetActive(isTrue);
        }
    }
    //动画播完
    private void AnimationState_open_Complete(Spine.TrackEntry trackEntry)
    {
        // The opening object is destroyed, and the panel is shown with slots and text hidden until
        // the panel's own animation completes.
        Destroy(openGameObject);
        panel.gameObject.SetActive(true);
        panel.gameObject.GetComponent<SkeletonGraphic>().AnimationState.Complete += AnimationState_Panel_Complete;
        PlayerSetActvie(false);
        mText.gameObject.SetActive(false);

    }
    private void AnimationState_Panel_Complete(Spine.TrackEntry trackEntry)
    {
        PlayerSetActvie(true);
        mText.gameObject.SetActive(true);
        // init runs from here, after both start animations have finished.
        init();
    }
    public void showText(candidate attackCandidate, candidate defenderCandidate, int type, string moreTalk = "")
    {
        // The result is the attacker's name followed by the Candidate_MethodResult template for
        // this type, with {0} as the defender's name and {1} as the attacker's, plus moreTalk.
        string talk = attackCandidate.name + string.Format(ReadXml.GetString("Candidate_MethodResult" + type), defenderCandidate.name, attackCandidate.name);
        talk += moreTalk;
        mText.text = string.Empty;
        // Tweening empty text to empty over four seconds acts as a four-second pause before the
        // result appears in 0.1 seconds.
        mText.DOText(string.Empty, 4f).OnComplete(() =>
        {
            mText.DOText(talk, 0.1f).OnComplete(
              () =>
              {
                  // While the waiver button shows, clickedMask stays set and raycasts stay off, so
                  // the mask cannot call next.
                  if (waiverGameObject.activeSelf) return;
                  clickedMask = false;
                  mask.GetComponent<Image>().raycastTarget = true;
              });
        });
    }


    void end_process()
    {
        winnerCandidate = new candidate();
        // The highest rate wins, and the >= comparison gives a tie to the later slot, so slot 3
        // wins any tie it shares.
        float max_rate = 0;
        foreach (var ca in playerCandidate)
        {
            if (ca.rate >= max_rate)
            {
                winnerCandidate = ca;
                max_rate = ca.rate;
            }
        }
    }
    public void end()
    {
        end_process();
        // The end screen is created under this panel with one entry per slot, before the game
        // panel is hidden.
        GameObject ga = Instantiate(PanelEnd, this.transform);
        for (int i = 0; i < 3; i++)
        {
            panel_end_init(playerCandidate[i], ga.transform.Find("player" + (i + 1)).gameObject);
        }
        panel.gameObject.SetActive(false);
        chat_manager.InstanceChatManager.start_chat(30101, 0, 0, () =>
         {
             // The reward and destruction happen only if this panel still exists when the closing
             // chat ends; Unity treats a destroyed object as equal to null.
             if (gameObject != null)
             {
                 end_result();
                 Destroy(gameObject);
             }
         }, string.Format(ReadXml.GetString("Candidate_Result"), winnerCandidate.name));
    }

    public void end_result()
    {
        // Only a human win pays out: Wisdom grows by 20 times Round_current (e.g. 60 in round 3),
        // and the tip shows the same amount.
        if (winnerCandidate == playerCandidate[2])
        {
            player_data.Instance.Wisdom += 20 * player_data.Instance.Round_current;
            TipsManager.instance.AddTips(ReadXml.GetString("Candidate_Success") + 20 * player_data.Instance.Round_current, 1);
            player_data.Instance.candidateCount++;
            global_data.InstanceGlobalData.SetAchievement("Class cadre");
            MessageCenter.sendMessage("refresh_ui_data", null);

        }
    }
    public void panel_end_init(candidate thisCandidate, GameObject playerGameObject)
    {
        playerGameObject.transform.Find("name").GetComponent<Text>().text = thisCandidate.name;
        playerGameObject.transform.Find("head").GetComponent<Image>().sprite = Resources.Load("UI/candidate/" + thisCandidate.head, typeof(Sprite)) as Sprite;
        rate_for_zheng(thisCandidate.rate, playerGameObject.transform.Find("list").gameObject);
        // Non-winners have the sheng marker hidden; the winner keeps it.
        if (thisCandidate != winnerCandidate)
        {
            playerGameObject.transform.Find("sheng").gameObject.SetActive(false);
        }
    }
    public void rate_for_zheng(float rate, GameObject listGameObject)
    {
        // The rate is split into groups of five. Each whole group adds one sprite named by
        // syvenex_lib.randomId_inList from ZhengList, and a remainder adds one partial sprite. For
        // example, 33 gives six full marks plus canzheng2, and 40 gives eight and no partial.
        int zhengs = Mathf.RoundToInt(Mathf.Floor(rate / 5f));
        int reste = Mathf.RoundToInt(rate % 5);
        print(zhengs + "   " + reste);
        for (int i = 0; i < zhengs; i++)
        {
            string str = syvenex_lib.randomId_inList(ZhengList);
            GameObject zhengGameObject = Instantiate(ZhengGameObject, listGameObject.transform);
            zhengGameObject.transform.GetComponent<Image>().sprite = Resources.Load("UI/candidate/" + str, typeof(Sprite)) as Sprite;
        }
        // A remainder of 1 or 2 uses canzheng1, 3 to 5 uses canzheng2, and 0 adds nothing.
        if (reste < 3 && reste > 0)
        {
            GameObject zhengGameObject = Instantiate(ZhengGameObject, listGameObject.transform);
            zhengGameObject.transform.GetComponent<Image>().sprite = Resources.Load("UI/candidate/canzheng1", typeof(Sprite)) as Sprite;
        }
        if (reste >= 3 && reste < 6)
        {
            GameObject zhengGameObject = Instantiate(ZhengGameObject, listGameObject.transform);
            zhengGameObject.transform.GetComponent<Image>().sprite = Resources.Load("UI/candidate/canzheng2", typeof(Sprite)) as Sprite;
        }
        if (reste >= 6)
        {
            GameObject zhengGameObject = Instantiate(ZhengGameObject, listGameObject.transform);
            zhengGameObject.transform.GetComponent<Image>().sprite = Resources.Load("UI/candidate/canzheng3", typeof(Sprite)) as Sprite;
        }
    }
}
