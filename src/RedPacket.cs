/*
 * A tap-to-balance mini-game around a slider. Each mouse click pushes the value up with a growing
 * step, while a constant drain and random monster attacks pull it down. The goal is to hold it
 * inside a band read from an XML monster row. The flow runs from an optional intro chat through
 * the banner animation and the opening chat to the "start" animation, then a round of up to 15 s
 * that ends early if the value reaches 0 or 1. The last computed Result chooses a success or fail
 * animation, then a reward or a chat. A second round uses a type-2 monster, and the object is
 * destroyed after that.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RedPacket : MonoBehaviour
{
    enum Result
    {
        GetMoney,
        MomGet,
        MonsterGet
    }


    private Slider mySlider;
    private float Slider_value;  //滑块
    private float Slider_add_base;    //操作幅度
    private float Slider_add_speed;  //操作速度
    private float Slider_value_reduce;//滑块减少量

    private float min_value;
    private float max_value;
    private float attack_value;
    private SkeletonGraphic redPacketSpine;
    private SkeletonGraphic openPanelSpine;
    private SkeletonGraphic openHengFuSpine;
    private Transform bg;
    private Transform couplet;
    float sliderWidth;
    private RectTransform rightRange;
    private Text timeText;
    private Image handle;
    private Text talkMe;
    private Text talkOther;
    private Text coupletLeft;
    private Text coupletRight;
    private GameObject mask;

    private float attackTime;
    private float allTime;
    private float talkTime;
    private bool isStart;
    private int money;
    private Result result;
    private XmlList monster;
    private XmlList talk;
    private int openTalkId;
    private int monsterNum;

    private Spine.AnimationState.TrackEntryDelegate showResult;
    private GameObject rewardPanel;
    private Sprite inside;
    private Sprite outside;
    private List<int> talkTypeSelf;
    private List<int> talkTypeOther;

    private void Awake()
    {
        bg = transform.Find("Image_Bg");
        mask = transform.Find("Image_Mask").gameObject;
        couplet = transform.Find("Couplet");
        mySlider = bg.Find("Slider").GetComponent<Slider>();
        redPacketSpine = transform.Find("Spine_RedPacket").GetComponent<SkeletonGraphic>();
        openPanelSpine = transform.Find("Spine_OpenPanel").GetComponent<SkeletonGraphic>();
        openHengFuSpine = transform.Find("Spine_OpenHengFu").GetComponent<SkeletonGraphic>();
        sliderWidth = mySlider.transform.Find("Fill Area").GetComponent<RectTransform>().sizeDelta.x;
        rightRange = mySlider.transform.Find("Fill Area/Image_RightRange").GetComponent<RectTransform>();
        timeText = bg.Find("Image_TimeBg/Text_Time").GetComponent<Text>();
        handle = mySlider.transform.Find("Handle Slide Area/Handle").GetComponent<Image>();
        monster = ReadXml.GetList("RedPacket_monster");
        talk = ReadXml.GetList("RedPacket_talk");
        talkMe = bg.Find("Image_TalkMe/Text_TalkMe").GetComponent<Text>();
        talkOther = bg.Find("Image_TalkOther/Text_TalkOther").GetComponent<Text>();
        coupletLeft = couplet.Find("Text_Left").GetComponent<Text>();
        coupletRight = couplet.Find("Text_Right").GetComponent<Text>();
        inside = Resources.Load("UI/red_packet/red_packet_inside", typeof(Sprite)) as Sprite;
        outside = Resources.Load("UI/red_packet/red_packet_out", typeof(Sprite)) as Sprite;
        talkTypeSelf = ReadXml.GetIDList("RedPacket_talk", "type", "1");
        talkTypeOther = ReadXml.GetIDList("RedPacket_talk", "type", "2");
    }
    // Start is called before the first frame update
    void Start()
    {
        // Record 20001 makes the intro chat 71001 play only on the first visit, and later visits
        // open the panel directly.
        if (!record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(20001))
        {
            record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(20001);
            chat_manager.InstanceChatManager.start_chat(71001, 0, 0, () => { ShowPanel(); });
        }
        else
        {
            ShowPanel();
        }
    }

    void ShowPanel()
    {
        openHengFuSpine.gameObject.SetActive(true);
        mask.SetActive(true);
        // Init runs now, before the banner finishes, so the opening chat in HengFuComplete already
        // has this monster's openTalkId.
        openHengFuSpine.AnimationState.Complete += HengFuComplete;
        Init(ReadXml.GetRandomID("RedPacket_monster", "type", "1"));
    }

    void HengFuComplete(Spine.TrackEntry trackEntry)
    {
        Destroy(openHengFuSpine.gameObject);
        openPanelSpine.gameObject.SetActive(true);
        // The scale tween serves as a 0.5 s step before the board and couplets appear and the
        // opening chat starts.
        transform.DOScale(Vector3.one, 0.5f).OnComplete(() => {
            bg.gameObject.SetActive(true);
            couplet.gameObject.SetActive(true);
            chat_manager.InstanceChatManager.start_chat(openTalkId, 0, 0, () => { Next(); });
        });
    }

    /// <summary>
    /// This handler stays subscribed until check_result runs, so each time a non-looping play
    /// animation completes, another is picked (80% play1). That keeps the packet animating for the
    /// whole round.
    /// </summary>
    void StartComplete(Spine.TrackEntry trackEntry)
    {
        isStart = true;
        string anim = NumbercialDesigner.probability(80) ? "play1" : "play2";
        redPacketSpine.AnimationState.SetAnimation(0, anim, false);
    }

    public void Init(int id)
    {
        // monsterNum counts rounds; OnClose checks it to run exactly one follow-up round.
        monsterNum++;
        allTime = 15f;
        talkTime = 2f;
        attackTime = 5;
        Slider_value = 0.5f;
        Slider_add_base = 0.05f;
        Slider_add_speed = 0.06f;
        XmlData data = monster.Get(id);
        min_value = data.GetFloat("min_value");
        max_value = data.GetFloat("max_value");
        attack_value = data.GetFloat("attack_value");
        money = data.GetInt("money");
        openTalkId = data.GetInt("open_talk");
        timeText.text = allTime.ToString();
        coupletLeft.text = data.GetString("couplet_left");
        coupletRight.text = data.GetString("couplet_right");
        // The green band spans the allowed range as a share of the fill width. With sliderWidth
        // 400, min 0.6 and max 0.8, the width is 80 and positionX = 0.1 * 400 + 40 = 80, meaning
        // the band's left edge sits 40 from the centre.
        rightRange.sizeDelta = new Vector2(sliderWidth * (max_value - min_value), rightRange.sizeDelta.y);
        float positionX = (min_value - 0.5f) * sliderWidth + 0.5f * rightRange.sizeDelta.x;
        rightRange.transform.localPosition = new Vector3(positionX, 0, 0);
        mySlider.value = Slider_value;
        CheckValue();
    }

    void CheckValue()
    {
        // talkTime drops by one frame's time on every call, so a taunt can appear at most every 2
        // s, and only while the last Result was GetMoney and the shown slider is outside the band.
        talkTime -= Time.deltaTime;
        if (talkTime <= 0 && result == Result.GetMoney)
        {
            if (mySlider.value < min_value || mySlider.value > max_value)
            {
                talkTime = 2f;
                if (NumbercialDesigner.probability(50))
                    talkMe.text = talk.Get(talkTypeSelf[UnityEngine.Random.Range(0, talkTypeSelf.Count)]).GetString("name");
                else
                    talkOther.text = talk.Get(talkTypeOther[UnityEngine.Random.Range(0, talkTypeOther.Count)]).GetString("name");
            }
        }

        // Result uses the target Slider_value rather than the tweened slider, so it updates at
        // once. With a band of 0.4–0.6, a value of 0.3 gives MomGet and 0.7 gives MonsterGet.
        handle.sprite = (Slider_value >= min_value && Slider_value <= max_value) ? inside : outside;
        if (Slider_value >= min_value && Slider_value <= max_value) result = Result.GetMoney;
        else if (Slider_value < min_value) result = Result.MomGet;
        else result = Result.MonsterGet;

        // Hitting either end of the slider ends the round before the timer runs out.
        if (Slider_value <= 0 || Slider_value >= 1) check_result();
    }

    void check_result()
    {
        // Clearing isStart stops Update, which freezes Result. Swapping StartComplete for OnResult
        // makes the outcome show when the current play animation completes.
        allTime = 15f;
        isStart = false;
        redPacketSpine.AnimationState.Complete -= StartComplete;
        redPacketSpine.AnimationState.Complete += OnResult;
    }

    void OnResult(Spine.TrackEntry trackEntry)
    {
        switch (result)
        {
            case Result.MomGet:
                ResultAnim("fail", 73001);
                break;
            case Result.GetMoney:
                ResultAnim("success");
                break;
            case Result.MonsterGet:
                ResultAnim("fail", 72001);
                break;
            default:
                break;
        }
    }

    void ResultAnim(string anim, int chatId = 0)
    {
        // The result animation plays at half speed. Next sets the time scale back to 1 for the
        // following round.
        redPacketSpine.AnimationState.TimeScale = 0.5f;
        redPacketSpine.AnimationState.SetAnimation(0, anim, false);
        // Removing OnResult here keeps it from firing again when the result animation itself
        // completes.
        redPacketSpine.AnimationState.Complete -= OnResult;

        showResult = delegate (Spine.TrackEntry trackEntry) {
            transform.DOScale(Vector3.one, 1f).OnComplete(() => {
                // The handler removes itself so a later round does not show this result again.
                redPacketSpine.AnimationState.Complete -= showResult;
                bg.gameObject.SetActive(false);
                redPacketSpine.gameObject.SetActive(false);
                redPacketSpine.transform.DOLocalMoveX(0, 0f);
                // chatId 0 means success: the reward panel opens, the money is added and the
                // achievement is set. A fail plays chat 73001 (value too low) or 72001 (value too
                // high) instead.
                if (chatId == 0)
                {
                    rewardPanel = UIManager.instance.ShowRewardPanel(ReadXml.GetString("Win"), money, "money", (GameObject go) => {
                        OnClose();
                    },transform);
                    player_data.Instance.Money += money;
                    global_data.InstanceGlobalData.SetAchievement("Red envelope");
                }
                else
                    chat_manager.InstanceChatManager.start_chat(chatId, 0, 0, () => { OnClose(); });
            });
        };
        redPacketSpine.AnimationState.Complete += showResult;
    }

    void OnClose()
    {
        // The first Init, from ShowPanel, leaves monsterNum at 1, so the first close starts a
        // type-2 round and the second close destroys the panel.
        if (monsterNum < 2)
        {
            Init(ReadXml.GetRandomID("RedPacket_monster", "type", "2"));
            chat_manager.InstanceChatManager.start_chat(openTalkId, 0, 0, () => { Next(); });
        }
        else
            Destroy(gameObject);
    }

    void Next()
    {
        bg.gameObject.SetActive(true);
        redPacketSpine.gameObject.SetActive(true);
        redPacketSpine.AnimationState.TimeScale = 1;
        lzhspine.change_anim_ui(redPacketSpine, redPacketSpine.SkeletonDataAsset, "start", false);
        redPacketSpine.AnimationState.Complete += StartComplete;
    }

    /// <summary>
    /// The pull is random between half and twice attack_value; an attack_value of 0.1 drops the
    /// value by 0.05 to 0.2.
    /// </summary>
    private void attack()
    {
        Slider_value -= UnityEngine.Random.Range(attack_value * 0.5f, attack_value * 2f);
    }

    private void decline()
    {
        // Cuts tap strength back down to the 0.05 base after a burst of taps, 0.018 a frame. The
        // Max keeps it from dropping below 0.05.
        if (Slider_add_base > 0.05f)
        {
            Slider_add_base -= 0.018f;
            Slider_add_base = Mathf.Max(0.05f, Slider_add_base);
        }
        if (mySlider.value > 0)
        {
            // This drain of 0.25 per second runs only while the displayed slider is above zero.
            Slider_value -= 0.25f * Time.deltaTime;
        }
    }

    void Update()
    {
        if (!isStart) return;
        decline();
        // When time runs out, check_result resets allTime to 15 for the next round.
        if (allTime <= 0f)
        {
            check_result();
            return;
        }
        if (isStart)
        {
            allTime -= Time.deltaTime;
            timeText.text = Mathf.Max(allTime, 0f).ToString("f2");
        }
        attackTime -= Time.deltaTime;
        // The first attack comes after the 5 s set in Init, and later ones come every 0.8–2 s.
        if (attackTime <= 0f)
        {
            attack();
            attackTime = UnityEngine.Random.Range(0.8f, 2f);
        }
        if (Input.GetMouseButtonDown(0))
        {
            // Each click's step grows, and the growth rate rises too. For example, the first click
            // adds 0.06 * 0.75 = 0.045 to the 0.05 base, which moves the value from 0.5 to 0.595,
            // and the speed rises to 0.065–0.07.
            Slider_add_base += Slider_add_speed * UnityEngine.Random.Range(0.5f, 1f);
            Slider_add_speed += UnityEngine.Random.Range(0.005f, 0.01f);
            Slider_value += Slider_add_base;
        }
        mySlider.DOValue(Slider_value, 0.2f);
        CheckValue();
        // The packet drifts toward 65% of the handle's x position, so it appears to be pulled
        // along with the slider.
        redPacketSpine.transform.DOLocalMoveX(0.65f * handle.transform.localPosition.x, 1f);
    }


}
