/*
 * Runs one clickable node on a map, driven by rows read through ReadXml. A node moves from Locked
 * to Unlock to Done. data_assigh loads the node's type, cost, reward and magic from its row. Start
 * or state_change then sets its Spine animation. A click calls dig, which pays the node's cost and
 * grants its value through player_data. MagicType then fires the node's special effect, which can
 * unlock, blast or dig sibling nodes under the same parent, and check_mood applies the player's
 * current mood. Nodes find each other by scanning the parent's children for the "naodong" tag and
 * checking each one's cur_state.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class naodong : MonoBehaviour
{
    
    // 获取SkeletonGraphic
    private SkeletonGraphic mSkeletonGraphic;

    // spine动画物体
    private GameObject currentSpineGameObject;

    /// <summary>
    /// Eye effect prefab, loaded in Awake and spawned by apperceive.
    /// </summary>
    private GameObject ParticleGameObject_eye;

    /// <summary>
    /// 燃烧粒子
    /// </summary>
    public GameObject ParticleGameObject;

    /// <summary>
    /// 相同magic中飞过去的物体
    /// </summary>
    public GameObject ParticleGameObject_naodong2;

    /// <summary>
    /// 瑞气 爆炸为效果
    /// </summary>
    public GameObject naodong_explode;

    /// <summary>
    /// Read only by Start: a value below 8 makes the node start unlocked; any other value makes it
    /// start locked.
    /// </summary>
    public int mapid;
    
    /// <summary>
    /// 对应的数据库中的id
    /// </summary>
    private int dataId;

    /// <summary>
    /// Set from the row's "type" column and used to index images, to match targets in magic_4to8
    /// and to pick mood effects.
    /// </summary>
    private NaodongType type;
    /// <summary>
    /// The naodong_type row for type; it gives the hover description and the guide data for
    /// check_guide.
    /// </summary>
    private XmlData typeData;

    // 解锁需要内力
    private int need_potentiality;

    // 特殊脑洞的魔法类型
    public int magic_type;
    //脑洞自己的状态

    public State cur_state;
    
    /// <summary>
    /// Chooses how numbers_show formats the gain; the value None shows no number at all.
    /// </summary>
    public NaodongValueType valueType { get; private set; }
    public int value { get; private set; }

    private GameObject mParticleEffectGameObject;
    private GameObject mBoomEffectGameObject;
    private RectTransform mRect;
    /// <summary>
    /// Reused by each scan of sibling nodes; it holds only the most recent scan.
    /// </summary>
    private naodong[] naodongs;
    
    /// <summary>
    /// 相同magic飞行粒子的颜色
    /// </summary>
    private Color[] sameColor = new Color[]
    {
        new Color32(19, 255, 0, 255), new Color32(255, 0, 0, 255), new Color32(255, 0, 227, 255), new Color32(255, 248, 0, 255),
        new Color32(0, 181, 255, 255)
    };

    /// <summary>
    /// Indexed by type in change_image; indices 18 and 19 hold the locked and done animations used
    /// by state_change.
    /// </summary>
    public SkeletonDataAsset[] images = new SkeletonDataAsset[20];
    
    /// <summary>
    /// When true, create ignores the id it is given and loads row 127 instead, and InitData records
    /// 127 for this node.
    /// </summary>
    public bool is_gate_naodong
    {
        get;
        set;
    }
    
    
    private void Awake()
    {
        // Requires a child named exactly "spine(Clone)"; Awake throws if it is missing, because
        // gameObject is read from the result of Find.
        currentSpineGameObject = transform.Find("spine(Clone)").gameObject;
        mSkeletonGraphic = currentSpineGameObject.GetComponent<SkeletonGraphic>();
        ParticleGameObject_eye = (GameObject) Resources.Load("effect_particle/eye/eye");
        mRect = GetComponent<RectTransform>();
        // onEnter and onExit replace any earlier handlers, while onClick is added with +=, so
        // other click listeners on this object keep running.
        EventTriggerListener.Get(gameObject).onEnter = OnPointerEnter;
        EventTriggerListener.Get(gameObject).onClick += OnPointerClick;
        EventTriggerListener.Get(gameObject).onExit = OnPointerExit;
    }

    public void create(int dataId)
    {
        if (is_gate_naodong)
        {
            // The dataId argument is ignored here.
            data_assigh(127);
        }
        else
        {
            data_assigh(dataId);
        }
    }

    public void data_assigh(int dataId)
    {
        this.dataId = dataId;
        // The node row supplies type, need_potentiality, add_type, add_value and magic_type.
        XmlData data = ReadXml.GetData("naodong", dataId);

        type = (NaodongType) data.GetInt("type");
        typeData = ReadXml.GetData("naodong_type", (int) type);

        need_potentiality = data.GetInt("need_potentiality");
        valueType = (NaodongValueType) data.GetInt("add_type");
        value = data.GetInt("add_value");
        magic_type = data.GetInt("magic_type");
        // A node already marked Done stays Done when its data is reloaded, for example by
        // random_naodong, so reloading never locks a finished node again.
        if (cur_state != State.Done)
        {
            cur_state = State.Locked;
        }

        // A Same node ignores magic_type from its row and rolls an integer from 4 to 8 instead;
        // for example, a roll of 5.6 rounds to 6.
        if (type == NaodongType.Same)
        {
            magic_type = Mathf.RoundToInt(UnityEngine.Random.Range(4f, 8f));
        }
    }


    public void state_change(State aim_state, bool is_done_effect = true)
    {
        switch (aim_state)
        {
            // 修改状态

            case State.Locked:
                cur_state = State.Locked;
                // Switching the Spine object off and on before the animation change restarts it
                // from a fresh state.
                currentSpineGameObject.SetActive(false);
                currentSpineGameObject.SetActive(true);
                lzhspine.change_anim_ui(mSkeletonGraphic, images[18], "idle");
                break;

            // 解锁
            case State.Unlock:

                // 之前的状态是锁定
                if (cur_state == State.Locked)
                {
                    check_guide();
                    StartCoroutine("showunlock");
                }
                break;

            // 点出
            case State.Done:
                cur_state = State.Done;
                lzhspine.change_anim_ui(mSkeletonGraphic, images[19], "idle");
                // Toggling the component, re-initialising it and updating it once makes the new
                // skeleton data show on this frame.
                mSkeletonGraphic.enabled = false;
                mSkeletonGraphic.enabled = true;
                mSkeletonGraphic.Initialize(true);
                mSkeletonGraphic.Update();
                // guidePanel parents a cue object under this node; when there are at least two
                // children, the one at index 1 is removed once the node is done.
                if (transform.childCount >= 2)
                {
                    Destroy(transform.GetChild(1).gameObject);
                }
                GameObject particleGameObject = GameObjectPool.instance.GetPooltransform(ParticleGameObject, transform.position, transform.parent);
                particleGameObject.transform.position = new Vector3(transform.position.x, transform.position.y, -1f);
                particleGameObject.GetComponent<ParticleSystem>().startColor = new Color32(255, 234, 148, 255);
                // The pooled particle is still taken and returned to the pool one second later
                // when the effect is off; it just stays hidden.
                particleGameObject.SetActive(is_done_effect);
                StartCoroutine(waitEnumerator(1, particleGameObject));

                break;
        }
    }


    private void check_guide()
    {

        // Reloads the type row if it is empty when this runs, for example if typeData was never
        // filled.
        if (typeData.value == null)
        {
            typeData = ReadXml.GetData("naodong_type", (int) type);
        }
        int comedyId = typeData.GetInt("comedyId");
        string guide = typeData.GetString("guide");
        // A guide value of "0" means no panel. Adding the comedyId to the current record means
        // each guide is shown at most once per record.
        if (guide != "0" && !record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(comedyId))
        {
            guidePanel(guide);
            record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(comedyId);
        }
    }

    public void guidePanel(string panel)
    {
        print(panel);
        // The cue is parented to this node, and state_change(Done) later destroys the child at
        // index 1.
        GameObject red_obj = Instantiate(Resources.Load("UI/naodong_new_cue") as GameObject, transform);

        GameObject go = (GameObject) Instantiate(Resources.Load("UIpanel/" + panel), open_system.InstanceOpenSystem.transform.position,
            Quaternion.identity, open_system.InstanceOpenSystem.transform);
        
        lib_ui.open_panel(go, true);

        // The panel prefab must have a child named "0" carrying a Button, and clicking it destroys
        // the panel.
        go.transform.Find("0").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(go.gameObject);
        });
        
    }

    /// <summary>
    /// 获取pool中的gameobject后，等待时间过很久后加载到pool中
    /// </summary>
    /// <returns></returns>
    private IEnumerator waitEnumerator(float seconds, GameObject pooled)
    {
        // Moves the pooled object under the pool right away so that later changes to this node's
        // children don't carry it along.
        pooled.transform.SetParent(GameObjectPool.instance.transform);
        yield return new WaitForSeconds(seconds);
        GameObjectPool.instance.IntoPool(pooled.gameObject);
    }


    /// <summary>
    /// 解开锁之后的动态效果
    /// </summary>
    /// <returns></returns>
    private IEnumerator showunlock()
    {
        SkeletonGraphic aGraphic = currentSpineGameObject.GetComponent<SkeletonGraphic>();

        //动画显示锁打开
        currentSpineGameObject.SetActive(false);
        currentSpineGameObject.SetActive(true);
        lzhspine.change_anim_ui(mSkeletonGraphic, images[18], "play", false);
        // This loop runs once, so the unlock animation gets 0.32 seconds before the image is
        // swapped.
        for (int i = 0; i < 1; i++)
        {
            yield return new WaitForSeconds(0.32f);
        }

        //换图片
        change_image();
        cur_state = State.Unlock;
        currentSpineGameObject.gameObject.SetActive(false);
        currentSpineGameObject.gameObject.SetActive(true);
        mSkeletonGraphic = currentSpineGameObject.GetComponent<SkeletonGraphic>();
        // Same nodes skip the idle animation and get one of the five "25_n" animations picked by
        // magic_type in the switch below.
        if (type != NaodongType.Same)
        {
            lzhspine.change_anim_ui(aGraphic, mSkeletonGraphic.skeletonDataAsset, "idle");
        }

        switch (magic_type)
        {
            case 4:
                lzhspine.change_anim_ui(aGraphic, mSkeletonGraphic.skeletonDataAsset, "25_1");
                break;
            case 5:
                lzhspine.change_anim_ui(aGraphic, mSkeletonGraphic.skeletonDataAsset, "25_2");
                break;
            case 6:
                lzhspine.change_anim_ui(aGraphic, mSkeletonGraphic.skeletonDataAsset, "25_3");
                break;
            case 7:
                lzhspine.change_anim_ui(aGraphic, mSkeletonGraphic.skeletonDataAsset, "25_4");
                break;
            case 8:
                lzhspine.change_anim_ui(aGraphic, mSkeletonGraphic.skeletonDataAsset, "25_5");
                break;
        }

    }


    public void OnMouseEnter()
    {
        if (cur_state == State.Unlock)
        {
            string w = typeData.GetString("desc");
            if (type == NaodongType.Same)
            {
                // For Same nodes, the description is filled in with the name of the type that the
                // rolled magic targets (magic_type - 2), with the "Naodong" string removed from
                // that name.
                var s = ReadXml.GetData("naodong_type", magic_type - 2).GetString("name")
                    .Replace(ReadXml.GetString("Naodong"), string.Empty);
                w = string.Format(w, s);
            }

            tips_property_manager.instance.panel_tips(w, gameObject, 0.5f, 0, 0, false);
        }

        // A Done node shows no tip.
        if (cur_state == State.Locked)
        {
            tips_property_manager.instance.panel_tips(ReadXml.GetString("Naodong_Lock"), gameObject, 0.5f, 0, 0, false);
        }
    }

    public void OnMouseExit()
    {
        tips_property_manager.instance.remove_paneltips();
    }

    public void numbers_show()
    {
        // A None value type skips the number, the mail entry and the colour lookups.
        if (valueType != NaodongValueType.None)
        {
            GameObject numbersGameObject = (GameObject) Instantiate(
                Resources.Load("UI/Main_ui/numbers_show_naodong"), transform.position,
                Quaternion.identity, transform.parent);
            numbersGameObject.transform.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(this.gameObject.GetComponent<RectTransform>().anchoredPosition.x,
                    gameObject.GetComponent<RectTransform>().anchoredPosition.y);
            Destroy(numbersGameObject, 1);
            DOTween.To(() => numbersGameObject.GetComponent<RectTransform>().anchoredPosition,
                x => { numbersGameObject.GetComponent<RectTransform>().anchoredPosition = x; },
                numbersGameObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(0f, 50), 2);
            // This first text is always overwritten by one of the three branches below.
            numbersGameObject.GetComponent<Text>().text = "+" + Mathf.CeilToInt(value);
            string emailText;
            if (valueType == NaodongValueType.Wisdom)
            {
                emailText = "+" + Mathf.CeilToInt(value);
                numbersGameObject.GetComponent<Text>().text = emailText;
            }
            else if ((int) valueType > 1 && (int) valueType < 8)
            {
                emailText = "+" + Mathf.CeilToInt(value * player_data.Instance.naodong_add_value);
                numbersGameObject.GetComponent<Text>().text = emailText;
            }
            else
            {
                emailText = "+" + Mathf.CeilToInt(value) + "/" + ReadXml.GetString("Round");
                numbersGameObject.GetComponent<Text>().text = emailText;
            }

            // DEF.NaodongText and DEF.NaodongTextColor are indexed by valueType, so they need an
            // entry for each type that reaches this line.
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString(DEF.NaodongText[valueType]) + "  " + emailText);
            numbersGameObject.GetComponent<Text>().color = DEF.NaodongTextColor[valueType];
            numbersGameObject.GetComponent<BoxOutline>().effectColor = Color.black;
        }
    }


    /// <summary>
    /// is_rangeunlock controls whether nodes within 120 units get unlocked after the dig.
    /// </summary>
    public void dig(bool is_rangeunlock)
    {
        if (cur_state == State.Unlock)
        {
            // Paying and granting happen together: the cost is taken only if the whole amount is
            // available, so Potentiality never goes below zero here.
            if (player_data.Instance.Potentiality >= need_potentiality)
            {
                player_data.Instance.Potentiality -= need_potentiality; //内力-内力
                state_change(State.Done);
                audio_manager.InstanceAudioManager.PlayAudio("naodong_click");
                player_data.Instance.add_player_value(this);
                numbers_show();
                if (is_rangeunlock)
                {
                    range_unlock(gameObject, false);
                }

                MagicType();
                check_mood();
            }
            else
            {
                TipsManager.instance.AddTips(ReadXml.GetString("Naodong_NotEnoughPotentiality"));
                guide_manager.InstanceGuideManager.show_tips();
                // Shakes the Spine child and then slides it back to local zero, so the shake never
                // leaves it offset.
                Tween mTween = currentSpineGameObject.transform.DOShakePosition(0.6f, new Vector3(8f, 8f),
                    20, 40f, true);
                mTween.OnComplete(reset_position);
            }
        }
    }

    private void reset_position()
    {
        currentSpineGameObject.transform.DOLocalMove(new Vector3(0, 0, 0), 0.2f);
    }

    /// <summary>
    /// A free dig, used by chain effects such as the blast, the same-type magic and range unlocks.
    /// It skips the cost and the click sound, and mood effects that require is_dig are skipped.
    /// sendmessage is not read.
    /// </summary>
    public void dig_no_potential(bool is_rangeunlock, bool sendmessage)
    {
        if (cur_state == State.Unlock)
        {
            state_change(State.Done);
            numbers_show(); //消失点表示
            player_data.Instance.add_player_value(this);
            if (is_rangeunlock)
            {
                range_unlock(gameObject, false);
            }

            MagicType();
            check_mood(false);
        }
    }

    private void MagicType()
    {
        // Magic type 0 means no magic. Values the switch does not list also do nothing.
        if (magic_type != 0)
        {
            switch (magic_type)
            {
                case 2:
                    boomNaodong();
                    emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Naodong_Boom"));
                    break;
                case 3:
                    // Adds between 10% and 50% of potentiality_round, rounded up; for example, 40
                    // × 0.23 = 9.2 becomes 10.
                    int s = Mathf.CeilToInt(player_data.Instance.potentiality_round * UnityEngine.Random.Range(0.1f, 0.5f));
                    player_data.Instance.Potentiality += s;
                    emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Naodong_RandomPotentiality") + s);
                    MessageCenter.sendMessage("refresh_ui_data", null);
                    
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    magic_4to8();
                    break;
                case 9:
                    // Unlocks every locked sibling node at once.
                    apperceive();

                    break;
                case 10:
                    map_init.Instantce.next_naodong_level();
                    //进入下一个魔法层级
                    break;
                case 11:
                    // Loads a new random row into this already-Done node and grants its value
                    // again; MagicType is not run for the new row's magic_type.
                    random_naodong();
                    break;
            }
        }
    }

    /// <summary>
    /// Static so it can drive any target, but it is started on the calling node, so it stops if
    /// that node is disabled first.
    /// </summary>
    public static IEnumerator DelayToInvokeDo(GameObject target, float delaySeconds, GameObject particleGameObject)
    {
        yield return new WaitForSeconds(delaySeconds);
        GameObjectPool.instance.IntoPool(particleGameObject.gameObject);
        particleGameObject.gameObject.transform.SetParent(GameObjectPool.instance.transform);
        // The target is dug for free without a range unlock, so the same-type magic does not
        // spread further through neighbours.
        target.GetComponent<naodong>().dig_no_potential(false, true);
    }

    public void magic_4to8()
    {
        // Includes this node itself, but it is already Done when this runs, so the Unlock check
        // skips it.
        naodongs = transform.parent.GetComponentsInChildren<naodong>();
        foreach (var naodong in naodongs)
        {
            if (naodong.tag == "naodong" && naodong.cur_state == State.Unlock &&
                naodong.type == (NaodongType) (magic_type - 2))
            {
                GameObject particleGameObject = GameObjectPool.instance.GetPooltransform(ParticleGameObject_naodong2, transform.position, transform);
                // The particle is hidden while it is recoloured and moved to z = -10, then shown
                // again.
                particleGameObject.SetActive(false);
                var mParticleEffectSystem = particleGameObject.GetComponent<ParticleSystem>();
                Color c = sameColor[magic_type - 4];
                mParticleEffectSystem.startColor = c;
                particleGameObject.transform.Find("tail").GetComponent<ParticleSystem>().startColor = c;
                particleGameObject.transform.position = new Vector3(particleGameObject.transform.position.x,
                    particleGameObject.transform.position.y, -10f);
                particleGameObject.SetActive(true);
                DOTween.To(
                        () => particleGameObject.transform.position,
                        x => { particleGameObject.transform.position = x; },
                        naodong.transform.position, 0.3f
                    );
                // The particle flies for 0.3 seconds, and the target is dug at 0.5 seconds, after
                // the particle arrives.
                StartCoroutine(DelayToInvokeDo(naodong.gameObject, 0.5f, particleGameObject));
            }
        }

        emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Naodong_Same"));
    }

    public void apperceive()
    {
        // The eye effect spawns at a fixed world position rather than at the node.
        mParticleEffectGameObject = Instantiate(ParticleGameObject_eye, new Vector3(-0.86f, 0.03f, 0.0f),
            Quaternion.identity, transform.parent);
        Destroy(mParticleEffectGameObject, 1.8f);
        naodongs = transform.parent.GetComponentsInChildren<naodong>();
        foreach (var naodong in naodongs)
        {
            if (naodong.tag == "naodong" && naodong.cur_state == State.Locked)
            {
                naodong.state_change(State.Unlock);
            }
        }

        emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Naodong_Insight"));
    }

    public void OnDisable()
    {
        // Clears any blast or eye effect still alive, so they don't outlive the node.
        if (mBoomEffectGameObject)
        {
            Destroy(mBoomEffectGameObject);
        }

        if (mParticleEffectGameObject)
        {
            Destroy(mParticleEffectGameObject);
        }
    }

    public void random_naodong()
    {
        // Integer Random.Range excludes its upper bound, so the row id is 101 to 110.
        create(UnityEngine.Random.Range(101, 111));
        emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Naodong_Random"));
        player_data.Instance.add_player_value(this);
        numbers_show();
    }

    /// <summary>
    /// 改变脑洞图片
    /// </summary>
    public void change_image()
    {
        // Nodes that grant a value use their type as the image index; value-less nodes map Next to
        // 20, Same to 16 and any other type to type - 9.
        if(valueType != NaodongValueType.None)
        {
            mSkeletonGraphic.skeletonDataAsset = images[(int) type];
        } 
        else
        {
            switch (type)
            {
                case NaodongType.Next:
                    mSkeletonGraphic.skeletonDataAsset = images[20];
                    break;
                case NaodongType.Same:
                    mSkeletonGraphic.skeletonDataAsset = images[16];
                    break;
                default:
                    mSkeletonGraphic.skeletonDataAsset = images[(int) (type - 9)];
                    
                    break;   
            }
        }
    }


    /// <summary>
    /// 解锁附近的脑洞
    /// </summary>
    /// <param name="naodong"></param>
    /// <param name="is_dig"></param>
    public void range_unlock(GameObject naodong, bool is_dig)
    {
        // Radius in anchored UI units, the same radius boom_neighbours uses.
        float field = 120f;

        // GetComponentsInChildren<Transform> returns every descendant of the parent, including the
        // parent itself, so the tag test filters the list down to nodes.
        Transform[] transChild = gameObject.transform.parent.GetComponentsInChildren<Transform>();
        foreach (Transform trans in transChild)
        {
            if (trans.gameObject.tag == "naodong" && Vector3.Distance(trans.GetComponent<RectTransform>().anchoredPosition,
                    gameObject.GetComponent<RectTransform>().anchoredPosition) <= field && trans.tag != "naodonglist" )
            {
                if (trans.GetComponent<naodong>().cur_state == State.Locked)
                {
                    // With is_dig true, a node just switched to Unlock is still Locked until
                    // showunlock finishes, so the free dig that follows does nothing to it yet.
                    trans.GetComponent<naodong>().state_change(State.Unlock, true);
                    if (is_dig)
                    {
                        print("dig is true locked");
                        trans.GetComponent<naodong>().dig_no_potential(true, true);
                    }
                }
                else if (trans.GetComponent<naodong>().cur_state == State.Unlock && is_dig)
                {
                    // Only nodes already unlocked are dug here; each one does its own range
                    // unlock, which unlocks but does not dig, so the chain stops after one step.
                    trans.GetComponent<naodong>().dig_no_potential(true, true);
                }
            }
        }
    }


    public void boomNaodong()
    {
        mBoomEffectGameObject = Instantiate(naodong_explode, transform.position, Quaternion.identity, transform);
        audio_manager.InstanceAudioManager.PlayAudio("naodong_boom");
        // Completion of the scale tween starts the blast 0.34 seconds later.
        transform.DOScale(1, 0.34f).OnComplete(() => { boom_neighbours(); });
    }

    /// <summary>
    /// The blast: shakes and digs the nodes within range.
    /// </summary>
    private void boom_neighbours()
    {
        // Nodes with magic_type 10 are left out of the blast, so a blast cannot also trigger the
        // move to the next level.
        float field = 120f;

        naodongs = transform.parent.GetComponentsInChildren<naodong>();
        foreach (var naodong in naodongs)
        {
            if (naodong.gameObject && naodong.tag == "naodong")
            {
                var naodongRect = naodong.GetComponent<RectTransform>();
                if (Vector3.Distance(naodongRect.anchoredPosition, mRect.anchoredPosition) <= field && naodong.tag != "naodonglist"
                                                                                               && naodong.GetComponent<naodong>().magic_type != 10)
                {
                    // Every tagged node in range shakes, but dig_no_potential only acts on nodes
                    // that are Unlock when the shake ends, so locked and done nodes are only
                    // shaken.
                    shake_and_dig(naodong.gameObject);
                }
            }
        }

        Destroy(mBoomEffectGameObject, 3);
    }

    private void shake_and_dig(GameObject target)
    {
        target.transform.DOShakePosition(0.5f, new Vector3(12f, 12f), 40, 40f, true, false);
        target.transform.DOScale(1, 0.5f).OnComplete(() =>
        {
            // Blast digs unlock their own neighbours but skip the is_dig mood effects.
            target.GetComponent<naodong>().dig_no_potential(true, false);
        });
    }

    
    /// <summary>
    /// 描述属性带来的影响
    /// </summary>
    public void check_mood(bool is_dig = true)
    {
        // Mood cases that check is_dig apply only to paid digs; the angry, disappoint, care,
        // loving, fear, yearn, passion and calm cases also fire on chain digs.
        switch (player_data.Instance.CurrentMood)
        {
            case player_data.mood.normal:
                //正常状态
                break;
            //正面心情 点穴时20%几率获得特殊点数
            case player_data.mood.Joy:
                if (is_dig)
                {
                    if (NumbercialDesigner.probability(20f))
                    {
                        player_data.Instance.Potentiality += 2;
                        print(player_data.Instance.CurrentMood);
                        mood_effect_show();
                    }
                }

                break;
            //负面心情 点穴时有20%几率失去特殊点数
            case player_data.mood.Sad:
                if (is_dig)
                {
                    // Only takes 2 when at least 2 are held, so Sad never pushes Potentiality
                    // below zero.
                    if (NumbercialDesigner.probability(20f) && player_data.Instance.Potentiality >= 2)
                    {
                        player_data.Instance.Potentiality -= 2;
                        print(player_data.Instance.CurrentMood);
                        mood_effect_show();
                    }
                }

                break;
            //解开脑洞时随机失去1-4点特殊点数
            case player_data.mood.ill:
                if (is_dig)
                {
                    if (player_data.Instance.Potentiality >= 5)
                    {
                        // Requires at least 5 and subtracts 1 to 4, because the integer upper
                        // bound is excluded, so at least 1 always remains.
                        player_data.Instance.Potentiality -= UnityEngine.Random.Range(1, 5);
                        print(player_data.Instance.CurrentMood);
                        mood_effect_show();
                    }
                }

                break;
            //兴奋,增加20点【智慧】
            case player_data.mood.excited:
                if (is_dig)
                {
                    if ((type >= NaodongType.Wisdom) & (type <= NaodongType.Willpower))
                    {
                        player_data.Instance.Wisdom += 20; 
                        print(player_data.Instance.CurrentMood);
                        mood_effect_show();
                    }
                }

                break;
            //愤怒，减少15点【潜力】（只对【智慧】类生效）
            case player_data.mood.angry:
                if (type == NaodongType.Wisdom)
                {
                    // Clamped at zero after the subtraction; for example, 10 - 15 becomes 0.
                    player_data.Instance.Potentiality -= 15; player_data.Instance.Potentiality = Mathf.Max(0, player_data.Instance.Potentiality);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
            //失望，减少15点【潜力】
            case player_data.mood.disappoint:
                if (type >= NaodongType.Wisdom & type <= NaodongType.Willpower)
                {
                    player_data.Instance.Potentiality -= 15; player_data.Instance.Potentiality = Mathf.Max(0, player_data.Instance.Potentiality);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
            //关怀，减少15点【潜力】（只对【记忆】类生效）
            case player_data.mood.care:
                if (type == NaodongType.Memory)
                {
                    player_data.Instance.Potentiality -= 15; player_data.Instance.Potentiality = Mathf.Max(0, player_data.Instance.Potentiality);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
            //感恩， 增加2点【潜力】（只对【EQ】类生效）
            case player_data.mood.loving:
                if (type == NaodongType.EQ)
                {
                    player_data.Instance.Potentiality += 2; player_data.Instance.Potentiality = Mathf.Max(0, player_data.Instance.Potentiality);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
            //增加2点【潜力】（只对【IQ】类生效）
            case player_data.mood.fear:
                if (type == NaodongType.IQ)
                {
                    player_data.Instance.Potentiality += 2; player_data.Instance.Potentiality = Mathf.Max(0, player_data.Instance.Potentiality);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
            //思念，  增加5点【智慧】（只对【记忆】类生效）
            case player_data.mood.yearn:
                if (type == NaodongType.Memory)
                {
                    player_data.Instance.Wisdom += 5; player_data.Instance.Wisdom = Mathf.Max(0, player_data.Instance.Wisdom);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
            //激情，  增加5点【智慧】（只对【幻想】类生效）
            case player_data.mood.passion:
                if (type == NaodongType.Imagination)
                {
                    player_data.Instance.Wisdom += 5; player_data.Instance.Wisdom = Mathf.Max(0, player_data.Instance.Wisdom);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
            //宁静，  增加5点【智慧】（只对【智慧】类生效）
            case player_data.mood.calm:
                if (type == NaodongType.Wisdom)
                {
                    player_data.Instance.Wisdom += 5; player_data.Instance.Wisdom = Mathf.Max(0, player_data.Instance.Wisdom);
                    print(player_data.Instance.CurrentMood);
                    mood_effect_show();
                }

                break;
        }

        //刷新UI
        MessageCenter.sendMessage("refresh_ui_data", null);
    }

    public void mood_effect_show()
    {
        // Finishes any running tween on the mood icon first so the shakes don't stack.
        map_init.Instantce.mood.transform.DOComplete();
        map_init.Instantce.mood.transform.DOShakeScale(0.5f, new Vector3(2f, 1f, 1.2f), 10, 90f);
    }


    /// <summary>
    /// id为-1时随机取数据库中的数据,否则数据就是id
    /// </summary>
    /// <param name="id"></param>
    public void InitData(int id = -1)
    {
        if (id == -1)
        {
            // Picks a random entry of map_init.IdList, which must be non-empty.
            int i = UnityEngine.Random.Range(0, map_init.IdList.Count);
            int random_id = map_init.IdList[i];
            create(random_id);
            // Records the id create actually loaded, 127 for gate nodes, in the current date's map
            // list so the map can be rebuilt.
            int saved_id = is_gate_naodong ? 127 : random_id;

            map_init.Instantce.NaodongMaps[map_init.Instantce.curDateListNum].Add(saved_id);
        }
        else
        {
            create(id);
        }
    }

    void Start()
    {
        // A node restored as Done replays its done look without the burning effect.
        if (cur_state == State.Done)
        {
            state_change(State.Done, false);
        }

        if (cur_state != State.Done)
        {
            // The mapid threshold picks the starting state. Unlock only takes effect on a Locked
            // node, so this branch does nothing unless data_assigh has already set cur_state to
            // Locked.
            if (mapid < 8)
            {
                state_change(State.Unlock, true);
            }
            else
            {
                state_change(State.Locked, true);
            }
        }
    }


    /// <summary>
    /// wait: a fresh node, before its data is set.
    /// </summary>
    public enum State
    {
        wait,
        /// <summary>
        /// The usual order is Locked, then Unlock once unlocked, then Done once dug; each later
        /// step checks the step before it.
        /// </summary>
        Locked,
        Unlock,
        Done
    }
    
    public void OnPointerEnter(GameObject go)
    {
        OnMouseEnter();

        if (cur_state == State.Unlock)
        {
            // Only unlocked nodes grow on hover, but leaving always scales back to 1, whatever the
            // state.
            currentSpineGameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.2f);
        }
    }

    private void OnPointerExit(GameObject go)
    {
        OnMouseExit();
        currentSpineGameObject.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
    }


    private void OnPointerClick(GameObject go)
    {
        // Locked nodes only post a mail. Unlock nodes get a paid dig with range unlock, and dig
        // ignores Done nodes.
        if (cur_state == State.Locked)
        {
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Naodong_LockState"));
            //脑洞未解开
        }
        else
        {
            dig(true);
        }
    }
}
