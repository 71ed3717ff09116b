/*
 * Drives the main character on the home screen: its Spine animation, the look of each growth
 * stage, the backgrounds and particles, the stage-change transition, and the thought bubble that
 * opens the review. change works out the growth stage from the current round and passes a stage
 * image number to ChangePlayer. ChangePlayer turns that number into a change_player table id, then
 * change_player loads the skeleton, sprites, positions and particles. A completion handler keeps
 * calling random_idle, so idle clips keep playing one after another, and potential below 10
 * switches the character to the looping "done" clip with the bubble hidden.
 */
using Spine;
using Spine.Unity;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class myplayer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public static myplayer instanceMyplayer;

    private GameObject AnimGameObject;
    private Transform ParticleTrans;

    private SkeletonGraphic mSkeletonGraphic;

    private GameObject pao;
    private SkeletonGraphic paoSkeleton;

    /// <summary>
    /// These are change_player ids (background * 1000 + image); they stand for image 6 on
    /// backgrounds 2, 3 and 4.
    /// </summary>
    private List<int> kuwoIds = new List<int>() { 2006, 3006, 4006 };
    /// <summary>
    /// Indexed by growth stage, so the stage index must stay below 5; girls get a "_girl" suffix.
    /// </summary>
    private string[] bgms = new string[] { "bgm_age4", "bgm_age7", "bgm_age10", "bgm_age13", "bgm_age16", };

    private void Awake()
    {
        AnimGameObject = transform.Find("anim").gameObject;

        ParticleTrans = transform.parent.Find("Particle");

        mSkeletonGraphic = AnimGameObject.GetComponent<SkeletonGraphic>();

        pao = transform.Find("pao").gameObject;
        paoSkeleton = pao.GetComponent<SkeletonGraphic>();
    }

    public void random_idle()
    {

        // The integer Range excludes its upper bound, so index is 1, 2 or 3.
        int index = UnityEngine.Random.Range(1, 4);

        string name;

        bool loop = false;

        // 还没有脑洞
        if (player_data.Instance.Potentiality < 10f)
        {
            name = "done";

            // When "done" is already playing, it is left running rather than restarted.
            if (mSkeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == name)
            {
                return;
            }

            loop = true;
            pao.SetActive(false);
        }
        else
        {
            pao.SetActive(true);

            // Leaving the looping "done" clip needs a full re-initialize before an idle clip can
            // run.
            if (mSkeletonGraphic.AnimationState.GetCurrent(0).Animation.Name == "done")
            {
                mSkeletonGraphic.Initialize(true);
            }

            name = "idle" + index;
        }

        // The bones return to their setup pose and the tracks are cleared, so the new clip does
        // not blend with the old one.
        mSkeletonGraphic.Skeleton.SetBonesToSetupPose();
        mSkeletonGraphic.AnimationState.ClearTracks();
        mSkeletonGraphic.Initialize(false);
        // Idle clips play once, so their completion calls random_idle again and picks the next
        // clip.
        mSkeletonGraphic.AnimationState.SetAnimation(0, name, loop);
    }

    void AnimationState_Complete(TrackEntry trackEntry)
    {
        random_idle();
    }

    // 根据给定的xmldata，来修改主人公的外观。
    // 这些数据来自xml表格change_player.xml文件
    //
    public void change_player(XmlData data)
    {
        Vector2 position = new Vector2(data.GetFloat("playerX"), data.GetFloat("playerY"));
        Vector2 popPosition = new Vector2(data.GetFloat("popX"), data.GetFloat("popY"));

        string ResourcePath = "spine/player/";

        var asset = Resources.Load(ResourcePath + data.GetString("graphic"), typeof(SkeletonDataAsset)) as SkeletonDataAsset;

        string[] bgpaths = new string[3];


        for (int i = 0; i < 3; i++)
        {
            // 拼接起来，为"bgpath1,bgpath2,bgpath3"，及修改胸牌图片的三个字段，那么，就可以
            // 得到3个相应的图片资源了。
            bgpaths[i] = data.GetString("bgpath" + (i + 1));
        }

        // 因为有时候容易出现bug，所以这么办，将动画暂时隐藏掉，完全换下衣服以后，
        // 更换动画角色。
        AnimGameObject.SetActive(false);
        // The character starts on "idle1", played once, with the new skeleton asset.
        var entry = lzhspine.change_anim_ui(mSkeletonGraphic, asset, "idle1", false);

        mSkeletonGraphic.SkeletonDataAsset.Clear();

        // 这是动画播放完了以后才会触发
        entry.Complete += AnimationState_Complete;

        GetComponent<RectTransform>().anchoredPosition = position;
        pao.GetComponent<RectTransform>().anchoredPosition = popPosition;

        transform.parent.parent.GetComponent<Image>().sprite = Resources.Load(bgpaths[0], typeof(Sprite)) as Sprite;


        Transform childObj = transform.parent.transform.Find("Image");

        // A path of "0" means that image is hidden; otherwise it is shown at native size.
        if (bgpaths[1] != "0")
        {
            childObj.gameObject.SetActive(true);
            childObj.GetComponent<Image>().sprite = Resources.Load(bgpaths[1], typeof(Sprite)) as Sprite;
            childObj.GetComponent<Image>().SetNativeSize();
            childObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(data.GetFloat("popX2"), data.GetFloat("popY2"));
        }
        else
        {
            childObj.gameObject.SetActive(false);
        }

        childObj = transform.parent.transform.Find("Image2");

        if (bgpaths[2] != "0")
        {
            childObj.gameObject.SetActive(true);
            childObj.GetComponent<Image>().sprite = Resources.Load(bgpaths[2], typeof(Sprite)) as Sprite;
            childObj.GetComponent<Image>().SetNativeSize();
            // The second image always sits at (211, -491), while the first takes its position from
            // popX2 and popY2.
            childObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(211f, -491f);
        }
        else
        {
            childObj.gameObject.SetActive(false);
        }

        AnimGameObject.SetActive(true);

        // 设置Particle.
        string particlePath = data.GetString("particlePath");
        // A particle path of "0" means none; otherwise the earlier effects make way for a new one.
        if (particlePath != "0")
        {
            ParticleTrans.gameObject.SetActive(true);
            ParticleTrans.gameObject.clear_childs();
            GameObject particle = Instantiate(Resources.Load(particlePath) as GameObject, ParticleTrans);
            // The particle is placed at z = -1, in front of its parent.
            particle.transform.localPosition = new Vector3(data.GetFloat("particlePosX"), data.GetFloat("particlePosY"), -1f);
        }
        else
        {
            ParticleTrans.gameObject.SetActive(false);
        }
    }

    // 根据图片的编号，来修改主人公动画。
    // 根据主人公小孩或者长大，修改主人公形象。
    // 根据此条件来修改主人公的图片，具体如何修改，由xml表格change_player控制。
    private void ChangePlayer(int i)
    {
        // For example, background 2 with image 3 gives id 2003.
        int bg = record_manager.InstanceManagerRecord.CurrentRecord.backgroundIndex * 1000;
        int id = bg + i;//取转换后的编号

        XmlData data = ReadXml.GetData("change_player", id);


        change_player(data);

        // 检查此id是否需要加载酷窝的动画，在kuwoIds中存储所有的id值。
        ForKuwo(id);
    }

    // 检查传进来的id是否需要加载酷窝动画，如果需要加载，那么就加载动画。
    //
    private void ForKuwo(int id)
    {
        if (kuwoIds.Contains(id) && transform.parent.GetComponentInChildren<Kuwo>() == null)
        {
            Instantiate(Resources.Load("UI/kuwo/Kuwo") as GameObject, transform.parent);
        }
    }

    /// <summary>
    /// 主人公动画的改变。
    /// 根据当前回合所处的成长阶段，修改背景图片和主人公形象。
    /// </summary>
    /// <param name="is_show_panel">If set to <c>true</c> 是否显示胸牌.</param>
    /// <param name="refresh_audio">If set to <c>true</c> 是否刷新音频 </param>
    public void change(bool is_show_panel = false, bool refresh_audio = false)
    {
        int round = player_data.Instance.Round_current;

        int curIndex = 0;

        if (record_manager.InstanceManagerRecord.CurrentRecord.backgroundIndex == 0)
        {
            // An unset background comes from the generation: odd generations get 1 and even
            // generations get 2.
            record_manager.InstanceManagerRecord.CurrentRecord.backgroundIndex = 2 - player_data.Instance.Generations % 2;
        }

        // 当前背景，还没成长
        if (round < player_data.GrowRounds[player_data.GrowSort[0]] && record_manager.InstanceManagerRecord.CurrentRecord.backgroundIndex != 1)
        {
            // Before the first growth round, image 1 is used, unless the background is 1.
            ChangePlayer(1);
        }

        // 当前回合处于某个成长阶段时，更换主人公形象；
        // 若正好是该阶段的第一回合，那么就会显示胸牌，显示动画
        //
        for (int i = 0; i < player_data.GrowSort.Length - 1; i++)
        {
            // Stage i covers rounds from GrowRounds[GrowSort[i]] up to, but not including, the
            // next stage's start, and uses image i + 2. If stages began at rounds 10 and 20, round
            // 15 would give i = 0 and image 2.
            if (round >= player_data.GrowRounds[player_data.GrowSort[i]] && round < player_data.GrowRounds[player_data.GrowSort[i + 1]])
            {
                ChangePlayer(i + 2);

                curIndex = i;


                // 1 确保是游戏刚开始时播放此背景音乐
                // 
                if (refresh_audio)
                {
                    check_audio_type(i);
                }

                // The transition panel only appears on the first round of a stage, and only when
                // the caller asks for it.
                if (is_show_panel && round == player_data.GrowRounds[player_data.GrowSort[i]])
                {
                    GameObject go = (GameObject)Instantiate(Resources.Load("UI/transition/Panel_transition_age"), transform.parent.parent.position, Quaternion.identity, transform.parent.parent);

                    SkeletonGraphic comic = go.transform.Find("comic/spine").GetComponent<SkeletonGraphic>();

                    GameObject jiantou = go.transform.Find("jiantou").gameObject;
                    UnityEngine.UI.Image end = go.transform.Find("Image_End").GetComponent<UnityEngine.UI.Image>();


                    // 2 动画播放
                    string anim_name = record_manager.InstanceManagerRecord.IsBoy() ? player_data.GrowAnim[i] : player_data.GrowAnim[i] + "g";

                    lzhspine.change_anim_ui2(comic, comic.SkeletonDataAsset, anim_name, false);

                    jiantou.SetActive(false);

                    go.transform.SetAsLastSibling();

                    // An empty space action stops the space key from skipping the transition while
                    // the text is typed over 1 second.
                    SpaceController.Instance.SetActionOnly(delegate ()
                    {

                    });

                    // Once the text is typed, the stage music plays, the arrow appears, and both
                    // the space key and a click on the panel move on to SpaceAction.
                    go.transform.Find("Text").GetComponent<Text>().DOText(ReadXml.GetString(player_data.GrowText[i]), 1)
                        .OnComplete((() =>
                        {

                            // 3 显示对应的贴图
                            check_audio_type(i);
                            jiantou.SetActive(true);

                            SpaceController.Instance.SetActionOnly(delegate ()
                            {
                                SpaceAction(end, go, curIndex);
                            });

                            go.GetComponent<Button>().onClick.AddListener(delegate
                            {
                                SpaceAction(end, go, curIndex);
                            });

                        }));

                }
                break;
            }
        }

        // The state-level completion handler is attached only while curIndex is below
        // GrowSort.Length - 2.
        if (curIndex < player_data.GrowSort.Length - 2)
        {
            // The state's handler also ends the first clip, so the clip's own one is dropped, and
            // a state kept from an earlier call holds it once.
            TrackEntry first = mSkeletonGraphic.AnimationState.GetCurrent(0);
            if (first != null) first.Complete -= AnimationState_Complete;
            mSkeletonGraphic.AnimationState.Complete -= AnimationState_Complete;
            mSkeletonGraphic.AnimationState.Complete += AnimationState_Complete;
        }

    }

    void SpaceAction(UnityEngine.UI.Image end, GameObject go, int curIndex)
    {
        // The space action is made empty again, and the click listeners are removed, so a second
        // press does not run this again.
        SpaceController.Instance.SetActionOnly(delegate ()
        {
        });
        go.GetComponent<Button>().onClick.RemoveAllListeners();

        // With an ending picture, the stage's chat starts and the panel stays until the picture is
        // clicked; without one, the panel closes at once and the space key is given back.
        if (player_data.GrowEndPic[curIndex] != string.Empty)
        {
            end.sprite = Resources.Load(DEF.PATH_GROW_IMAGE + player_data.GrowEndPic[curIndex], typeof(Sprite)) as Sprite;
            end.gameObject.SetActive(true);

            chat_manager.InstanceChatManager.start_chat(player_data.GrowChat[curIndex], 0, 0);


            end.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                Destroy(go);
                SpaceController.Instance.ClearActionnOnly();
            });
        }
        else
        {
            Destroy(go);
            SpaceController.Instance.ClearActionnOnly();

        }

    }

    private void check_audio_type(int i)
    {
        // i indexes bgms; the true flag is passed on to PlayBGM.
        string str = record_manager.InstanceManagerRecord.IsBoy() ? bgms[i] : bgms[i] + "_girl";

        audio_manager.InstanceAudioManager.PlayBGM(str, true);
    }

    public void change_update(keyValueUpdate aKeyValueUpdate)
    {
        // On each data refresh the animation state moves on by 0.1 seconds before the skeleton is
        // re-initialized.
        mSkeletonGraphic.AnimationState.Update(0.1f);

        mSkeletonGraphic.Initialize(false);
    }
    void Start()
    {
        instanceMyplayer = this;
        guide_manager.InstanceGuideManager.is_guide_naodong = false;

        MessageCenter.AddMsgListener("refresh_ui_data", change_update);

        // Clicking the character and clicking the bubble do the same thing: open the idea list,
        // then run the guide and review checks.
        UnityEngine.Events.UnityAction nav_event = () =>
        {
            map_init.Instantce.set_naodonglist(true);
            guide();
            review();
        };
        UnityEngine.Events.UnityAction nav_event2 = () =>
        {
            map_init.Instantce.set_naodonglist(true);
            guide();
            review();
        };

        gameObject.GetComponent<Button>().onClick.AddListener(nav_event);
        pao.GetComponent<Button>().onClick.AddListener(nav_event2);

        // The startup call sets the look and stage music without showing the growth badge.
        change(false, true);
        CheckReview();


        // Each time the bubble's clip completes, its visibility is checked again against the
        // current potential.
        paoSkeleton.AnimationState.Complete += CheckPao;
    }

    void Update()
    {

    }


    public void OnPointerExit(PointerEventData eventData)
    {                        //鼠标移出时被调用  
        gameObject.transform.Find("anim").gameObject.GetComponent<SkeletonGraphic>().color = new Color(1f, 1, 1, 1);
    }


    public void OnPointerEnter(PointerEventData eventData)
    {                             //鼠标移入时被调用  
        // Hovering tints the character orange; leaving restores white.
        gameObject.transform.Find("anim").gameObject.GetComponent<SkeletonGraphic>().color = new Color(1, 0.8f, 0.5f, 1);
    }

    // 检查当前是什么引导了，如果是第一回合的脑洞按钮指引，那么就开启引导模块
    // 如果是引导任务，那么开始下一步的引导。
    //
    public void guide()
    {
        // The non-short-circuit & evaluates all three conditions; the guide starts only in
        // generation 1, round 1, and only once, because the flag is set after it.
        if (player_data.Instance.Generations == 1 &
           player_data.Instance.Round_current == 1 & !guide_manager.InstanceGuideManager.is_guide_naodong)
        {
            print("already is naodong guide");

            guide_manager.InstanceGuideManager.start_normal_panel(guide_manager.InstanceGuideManager.guide_naodong);
            guide_manager.InstanceGuideManager.is_guide_naodong = true;
        }
    }

    /// <summary>
    /// Holds the round in which the review panel was last opened, so it opens at most once per
    /// round.
    /// </summary>
    private int opened;

    public GameObject PanelReviewGameObject;

    // 打开复习界面，仅限于 b:review 等于1时
    //
    public void review()
    {
        int round_num = player_data.Instance.Round_current;
        int isreview = ReadXml.GetData("week_data", player_data.Instance.Round_current).GetInt("review");
        if (isreview == 1)
        {
            // With zero potential, or when the review already opened this round (for example
            // opened = 3 in round 3), only a tip is shown.
            if (player_data.Instance.Potentiality == 0 || opened == round_num)
            {
                TipsManager.instance.AddTips(ReadXml.GetString("LearnSoLong"), 1);
                map_init.Instantce.set_naodonglist(false);
            }
            else
            {
                opened = round_num;
                Instantiate(PanelReviewGameObject, lifeprocess_manager.InstanceLifeprocessManager.transform.position,
                    Quaternion.identity, lifeprocess_manager.InstanceLifeprocessManager.transform);

                map_init.Instantce.set_naodonglist(false);
            }

        }
    }

    public void CheckReview()
    {
        // The bubble shows at 10 potential or more, the same limit random_idle uses.
        pao.SetActive(player_data.Instance.Potentiality >= 10f);

        bool isreview = ReadXml.GetData("week_data", player_data.Instance.Round_current).GetInt("review") == 1;

        // Review rounds loop the bubble's "idle2" clip; other rounds loop "idle".
        var animName = isreview ? "idle2" : "idle";

        lzhspine.change_anim_ui2(paoSkeleton, paoSkeleton.SkeletonDataAsset, animName, true);
    }

    void CheckPao(TrackEntry trackEntry)
    {
        pao.SetActive(player_data.Instance.Potentiality >= 10f);
    }


    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", change_update);
    }
}
