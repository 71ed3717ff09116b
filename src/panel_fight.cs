/*
 * Runs a five-round, turn-based face fight inside a UI panel. Start loads the no-trick lines and
 * calls init_fight, which reads the fight row and plays an intro Spine animation. When that
 * animation completes, the portraits and HP bars are shown and round 0 begins with monster_attck.
 * Each round has the same shape: monster_attck lowers Hp_self by that round's value, then my_turn
 * offers tricks from finalList, and a click runs choose_attack. choose_attack lowers Hp_monster,
 * advances Current_round and starts the next monster_attck while rounds and monster HP remain.
 * is_finish and roundover settle the Face reward and destroy the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using Spine;

public class panel_fight : MonoBehaviour
{

    public GameObject SpineintroGameObject;
    SkeletonGraphic mSkeletonGraphic;
    GameObject runaway;
    public GameObject fight_speak_monster;
    public GameObject fight_speak_self;
    public GameObject ChooseGameObject;
    public GameObject BgGameObject;
    public GameObject text_hp_me;
    public GameObject text_hp_monster;
    /// <summary>
    /// Start fills this with ten localized lines, and choose_attack picks one at random when the
    /// player attacks without a trick.
    /// </summary>
    public List<string> no_trick_dialogue;
    Sprite MefaceSprite;
    public List<Sprite> MonsterFaceSprites;
    public List<Sprite> MonsterdiglogueList;
    /// <summary>
    /// panel_fight_choose assigns this before Start runs. my_turn offers at most its first three
    /// entries, and choose_attack removes whichever one was used, so each trick can be used once
    /// per fight.
    /// </summary>
    public List<trick> finalList;
    public Text RoundText;

    public int fight_id;
    public string name;
    public string scene;
    public int hp;
    public string head;
    public int level;
    public int face;
    public string intro;
    public int round;

    private int hp_self;
    /// <summary>
    /// Every write also refreshes the label, so a value of 70 shows as "HP:70/100". The player's
    /// maximum is fixed at 100 in the text.
    /// </summary>
    public int Hp_self { get => hp_self;
        set { hp_self = value; if (text_hp_me != null) { text_hp_me.GetComponent<Text>().text = "HP:" + hp_self + "/100"; } }
    }
    private int hp_monster;
    public int Hp_monster { get => hp_monster;
        // Shows the current HP over the maximum read in Init, for example "HP:37/120".
        set { hp_monster = value; if (text_hp_monster != null) { text_hp_monster.GetComponent<Text>().text = "HP:" + hp_monster + "/" + hp_monster_max;} } }
    public int hp_monster_max;

    /// <summary>
    /// Each index holds the monster's damage and line for one round: Init fills value1..value5 into
    /// indices 0..4, and round r uses index r.
    /// </summary>
    public int[] value = new int[5];
    public string[] desc = new string[5];
    public List<string> DescArrayList;
    public List<int> ValueArrayList;

    private Slider mSlider;
    private Slider otherSlider;

    private Transform trickList;
    public bool can_continue =false;
    private int current_round;
    /// <summary>
    /// The setter looks up RoundText itself because the value can be set before Start has cached
    /// it. The label shows remaining rounds as 5 minus the round, so round 2 shows 3.
    /// </summary>
    public int Current_round {
        get => current_round; set {
            if (RoundText == null) { RoundText = transform.Find("RoundText").GetComponent<Text>(); }
            current_round = value;
            RoundText.text = string.Format(ReadXml.GetString("Fight_Remain"),5- current_round);
        }
    }

    CanvasGroup canvasgroup;

    /// <summary>
    /// Caches both HP sliders and the option list, and loads the player's portrait from a path
    /// built from the current record's mother_id.
    /// </summary>
    private void Awake()
    {
        mSlider = transform.Find("Panel/Slider_me").GetComponent<Slider>();
        otherSlider = transform.Find("Panel/Slider_monster").GetComponent<Slider>();
        MefaceSprite = Resources.Load("UI/headSculpture/" + "Fight_"+ record_manager.InstanceManagerRecord.CurrentRecord.mother_id, typeof(Sprite)) as Sprite;
       trickList = transform.Find("list");
    }

   /// <summary>
   /// Returns true only on the frame in which any key or mouse button goes down.
   /// </summary>
   public  bool is_continue()
    {
        if (Input.anyKeyDown)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Copies one facefight row into the public fields. hp is stored both as the starting HP and as
    /// hp_monster_max, the denominator for the label and the bar.
    /// </summary>
    void Init( int id)
    {
       XmlData data= ReadXml.GetData("facefight",id);
        fight_id = id;
        name = data.GetString("name");
        level = data.GetInt("level");
        hp = data.GetInt("hp");
        hp_monster_max = data.GetInt("hp");
        print(hp_monster_max);
        face = data.GetInt("face");
        head = data.GetString("head");
        scene = data.GetString("scene");
        intro = data.GetString("intro");
        for (int i = 1; i <= 5; i++)
        {
            value[i-1] = data.GetInt("value"+i);
            desc[i-1] = data.GetString("desc"+ i);
        }

    }
 
    /// <summary>
    /// The intro animation is looked up by the row's scene field, so Init must run before
    /// SetAnimation.
    /// </summary>
    public void init_fight()
    {   
        Init(fight_id);
        transform.Find("Panel").gameObject.SetActive(false);
        audio_manager.InstanceAudioManager.PlayBGM("battle", false);
        // The field is overwritten with the live instance, so from here on it no longer refers to
        // the prefab.
        SpineintroGameObject= Instantiate(SpineintroGameObject, transform.position, Quaternion.identity, transform);
        SpineintroGameObject.transform.SetSiblingIndex(1);
        // Moves the background Image to the back, so the intro sits at index 1, directly above it.
        transform.Find("Image").transform.SetAsFirstSibling();
        mSkeletonGraphic = SpineintroGameObject.GetComponent<SkeletonGraphic>();
        mSkeletonGraphic.Skeleton.SetToSetupPose();
        // Runs when the intro track completes. It slides the two portraits in, shows the panel,
        // sets both HP values, fills the bars, and only then starts round 0.
        mSkeletonGraphic.AnimationState.Complete += delegate
        {
           GameObject Mefaceobj = new GameObject();
           Mefaceobj.transform.SetParent(gameObject.transform);
            Mefaceobj.AddComponent<Image>();
            Mefaceobj.GetComponent<Image>().sprite = MefaceSprite;
            // The portrait starts off screen in world coordinates, and the tween moves its local X
            // to -400. The monster portrait mirrors this from 2200 to 400.
            Mefaceobj.transform.position = new Vector3(-1200, 540, 0);
            Mefaceobj.transform.DOLocalMoveX(-400, 0.5f);

            GameObject Monsterfaceobj = new GameObject();
            Monsterfaceobj.transform.SetParent(gameObject.transform);
            Monsterfaceobj.AddComponent<Image>();
            Monsterfaceobj.GetComponent<Image>().sprite = MonsterFaceSprites[face];
            Monsterfaceobj.transform.position = new Vector3(2200, 540, 0);
            Monsterfaceobj.transform.DOLocalMoveX(400, 0.5f);

            gameObject.transform.Find("Panel").gameObject.SetActive(true);

            GameObject mefaceobj= transform.Find("Panel/Image_me").gameObject;
            mefaceobj.SetActive(false);
            GameObject monsterfaceobj = gameObject.transform.Find("Panel").Find("Image_monster").gameObject;
            monsterfaceobj.SetActive(false);

            mSlider.gameObject.SetActive(false);
            otherSlider.gameObject.SetActive(false);

            GameObject textMonster = gameObject.transform.Find("Panel").Find("Text_monster").gameObject;
            textMonster.SetActive(false);
            GameObject textMe = gameObject.transform.Find("Panel").Find("Text_me").gameObject;
            textMe.SetActive(false);

            // HP is set while the labels are still hidden, so they read "HP:100/100" and full
            // monster HP when they reappear.
            Hp_self =100;           
            Hp_monster = hp;
            textMe.SetActive(true);
            textMonster.GetComponent<Text>().text = name+" Lv." + level;
            textMonster.SetActive(true);



            mefaceobj.SetActive(true);      
            mefaceobj.GetComponent<Image>().sprite = MefaceSprite;
            mefaceobj.transform.DOShakeScale(0.2f, new Vector3(1.1f, 1.1f), 10, 90, true);
            monsterfaceobj.SetActive(true);
            monsterfaceobj.GetComponent<Image>().sprite = Resources.Load("UI/headSculpture/" + head, typeof(Sprite)) as Sprite;
            print("face head is:" + face);
            monsterfaceobj.transform.DOShakeScale(0.2f, new Vector3(1.1f, 1.1f), 10, 90, true);
                   
            mSlider.gameObject.SetActive(true);
            otherSlider.gameObject.SetActive(true);
            Hp_monster = hp;
            mSlider.value = 0;
            otherSlider.value = 0;

            mSlider.DOValue(1, 2);

            // Both bars fill from 0 to 1 over two seconds, and the first monster attack is started
            // only from the monster bar's completion.
            otherSlider.DOValue(1, 2, false).OnComplete(() =>
            {
                Current_round = 0;
                monster_attck(Current_round);

            });
        };
        mSkeletonGraphic.AnimationState.SetAnimation(0, scene, false);

       
        // A second Complete handler: the round counter appears only after a track finishes.
        mSkeletonGraphic.AnimationState.Complete += delegate (Spine.TrackEntry trackEntry) {
            RoundText.gameObject.SetActive(true);
        };
        SpineintroGameObject.transform.SetSiblingIndex(1);

        // Index 0 is the player's hit effect and index 1 the monster's. PlayAttackAnim depends on
        // this order.
        attackSkeletons[0] = transform.Find("Panel/Image_me/Spine").GetComponent<SkeletonGraphic>();
        attackSkeletons[1] = transform.Find("Panel/Image_monster/Spine").GetComponent<SkeletonGraphic>();

        for (int i = 0; i < 2; i++)
        {
            attackImages[i] = attackSkeletons[i].transform.parent.Find("Image_White").GetComponent<Image>();
        }
    }

    SkeletonGraphic[] attackSkeletons = new SkeletonGraphic[2];
    Image[] attackImages = new Image[2];

    /// <summary>
    /// Plays the one-shot hit Spine on the chosen portrait and hides it when it ends. At the same
    /// time a white overlay fades to 0, plays the hit sound, flashes up to 0.8 and fades out, about
    /// 0.7 seconds in all.
    /// </summary>
    void PlayAttackAnim(int index)
    {
        attackSkeletons[index].gameObject.SetActive(true);
        lzhspine.change_anim_ui(attackSkeletons[index], attackSkeletons[index].skeletonDataAsset, "animation", false, () =>
        {
            attackSkeletons[index].gameObject.SetActive(false);
        });

        var sequence = DOTween.Sequence();
        sequence.Append(attackImages[index].DOFade(0, .3f).OnComplete(() =>
        {
            audio_manager.InstanceAudioManager.PlayAudio("hit");
        })); //1
        sequence.Append(attackImages[index].DOFade(0.8f, .2f)); //2
        sequence.Append(attackImages[index].DOFade(0, .2f)); //3
        sequence.Play();
    }

    /// <summary>
    /// Damage is computed up front from value[round] and clamped at zero. With Hp_self 100 and
    /// value 30 it gives 70, and the bar moves to 0.70. The HP change is applied only after the
    /// line has finished typing.
    /// </summary>
    public void monster_attck(int round)
    {

        GameObject current_speak = Instantiate(fight_speak_monster, transform.Find("Panel"),false);
        current_speak.GetComponent<Image>().sprite = MonsterdiglogueList[face];
        current_speak.transform.Find("Text").GetComponent<Text>().text = string.Empty;
        // Table text stores line breaks as the two characters backslash and n, which are turned
        // into real newlines here.
        string str = desc[round].Replace("\\n", "\n");
        var sequence = DOTween.Sequence();
        int curValue = Hp_self - value[round];
        curValue = Mathf.Max(0, curValue);
        sequence.Append(current_speak.transform.Find("Text").GetComponent<Text>().DOText(str, 2).OnComplete(() =>
        {
            PlayAttackAnim(0);
            Hp_self = curValue;
        }));//1
        sequence.Append(transform.Find("Panel/Image_me").DOShakePosition(0.5f, new Vector3(0, 20, 0)));//2
        // is_finish runs before my_turn, so a knockout or the round limit is settled as soon as
        // the bar stops moving.
        sequence.Append(mSlider.DOValue(curValue/100f,1).OnComplete(() => {
            is_finish();
            my_turn();
        }));
        sequence.Play();
    }


    /// <summary>
    /// Builds the option buttons and shows the runaway button. Clicking an option hides runaway and
    /// passes the id stored in the button's name to choose_attack.
    /// </summary>
    public void my_turn()
    {
        // With no tricks left, one "helpless" option named "0" is offered, and choose_attack
        // treats id 0 as attacking without a trick.
        if (finalList.Count == 0)
        {
            GameObject newobj = Instantiate(ChooseGameObject, trickList);
          
            newobj.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            newobj.transform.Find("Text").GetComponent<Text>().DOText(ReadXml.GetString("Fight_Helpless"),0,true);
            newobj.transform.Find("value").GetComponent<Text>().text = 0.ToString();
            newobj.name = 0.ToString();
            runaway.SetActive(true);
            newobj.AddComponent<Button>();
            newobj.GetComponent<Button>().onClick.AddListener(() => { runaway.SetActive(false); choose_attack(int.Parse(newobj.name));});
            return;
        }
        int index = 0;
        foreach (trick item in finalList)
        {
            // Caps the offer at three options per turn.
            if (index>=3)
            {
                break;
            }
            index++;
            GameObject newobj = Instantiate(ChooseGameObject, trickList);
            newobj.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            newobj.transform.Find("Text").GetComponent<Text>().text = ReadXml.GetData("trick",item.id).GetString("name");
            newobj.transform.Find("value").GetComponent<Text>().text = ReadXml.GetData("trick", item.id).GetString("attack");
            // The trick id is kept in the object name so that the click handler can parse it back.
            newobj.name =item.id.ToString();
            newobj.GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/item/" + DEF.TrickRank[item.rank - 1], typeof(Sprite)) as Sprite;
            runaway.SetActive(true);
            newobj.AddComponent<Button>();
            newobj.GetComponent<Button>().onClick.AddListener(() => { runaway.SetActive(false); choose_attack(int.Parse(newobj.name)); });
        }
    }

    /// <summary>
    /// Consumes the chosen trick, removes the option buttons, and types the player's line. When
    /// typing ends, it applies damage, updates the monster bar, and either advances the round or
    /// ends the fight.
    /// </summary>
    public void choose_attack(int id)
    {
        // Finds the last entry with this id. If none matches, index stays 0 and the first entry is
        // removed, which includes the id 0 case when the list is not empty.
        int index = 0;
        for (int i = 0; i < finalList.Count; i++)
        {
            if (finalList[i].id==id)
            {
                index= i;
            }
        }
        if (finalList.Count>0)
        {
            finalList.RemoveAt(index);
        }
        else
        {
            finalList.Clear();
        }
        // Clears every option button under list, including the one that was just clicked.
        for (int i = 0; i < gameObject.transform.Find("list").transform.childCount; i++)
        {
           Destroy(gameObject.transform.Find("list").transform.GetChild(i).gameObject);
        }
        GameObject current_speak = Instantiate(fight_speak_self,gameObject.transform.Find("Panel").transform, false);
        current_speak.transform.Find("Text").GetComponent<Text>().text = string.Empty;
        XmlData trickData = new XmlData();
        string str  = string.Empty;
        // Id 0 means no trick: a random no-trick line is used and no damage is dealt. Otherwise
        // the trick row supplies the line, the name and, later, the attack value.
        if (id==0)
        {
            int index2 = Random.Range(0, no_trick_dialogue.Count);
            str = no_trick_dialogue[index2]+ ReadXml.GetString("Fight_NoTrick");
        }
        else
        {
            trickData = ReadXml.GetData("trick", id);
            str = trickData.GetString("trick_dialogue") + string.Format(ReadXml.GetString("Fight_FlauntTrick"), trickData.GetString("name"));
        }
        current_speak.transform.Find("Text").GetComponent<Text>().DOText(str, 2, true).OnComplete(() =>
          {
              if (id != 0)
              {
                  Hp_monster -= trickData.GetInt("attack");
              }
              // Clamping keeps the label and the bar at 0 or above when an attack exceeds the
              // remaining HP.
              Hp_monster = Mathf.Max(0, Hp_monster);
              // Rounded up to a hundredth. With 37 of 120 points left, 3700/120 = 30.8, giving
              // 0.31 on the bar; 1 of 120 still shows 0.01.
              float value = Mathf.CeilToInt(100f * Hp_monster / hp_monster_max) / 100f;
              var sequence = DOTween.Sequence();
              sequence.Append(otherSlider.DOValue(value,1));//1
              // Tweening the panel to scale 1 works as a half-second pause when it is already at
              // that scale. After the pause the speech bubble is removed and the round advances.
              sequence.Append(transform.DOScale(1,0.5f).OnComplete(() => {
                  Destroy(current_speak);
                  Current_round += 1;
                  is_finish();
                  // desc has five entries, so after Current_round reaches 5 no further monster
                  // attack starts, and is_finish has already called roundover to close the fight.
                  if (Current_round < desc.Length && Hp_monster > 0)
                  {
                      monster_attck(Current_round);
                  }
              }));
              sequence.Play();
              if (id!=0)
              {
                  PlayAttackAnim(1);
                  gameObject.transform.Find("Panel/Image_monster").DOShakePosition(0.5f, new Vector3(0, 20, 0));
              }
          });
    }

   
    /// <summary>
    /// A knockout pays and closes the panel; otherwise roundover tallies after round five.
    /// </summary>
    public  void is_finish()
    {
        if (Hp_self<=0)
        {
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Fight_Fail"));
            TipsManager.instance.AddTips(ReadXml.GetString("Fight_Fail"), 1);
            DestroyPanel();

        }
        else if (Hp_monster<=0)
        {
            emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Fight_Win"));
            TipsManager.instance.AddTips(ReadXml.GetString("Fight_Win"), 2);
            // Hp_monster is 0 here, so the player gains their remaining HP, for example 70 Face. A
            // loss changes no Face.
            player_data.Instance.Face += Hp_self - Hp_monster;
            DestroyPanel();
        }
        else
        {
            roundover();
        }
    }

    /// <summary>
    /// Acts only once five rounds have been counted. Face changes by Hp_self minus Hp_monster, for
    /// example 40 minus 55 gives -15, which is reported as a small loss. A tie or lead opens the
    /// reward panel with that difference.
    /// </summary>
    public void roundover()
    {
        if (Current_round>=5)
        {
            player_data.Instance.Face += Hp_self - Hp_monster;
            if (Hp_self < Hp_monster)
            {
                TipsManager.instance.AddTips(ReadXml.GetString("Fight_LittleFail"), 1);
                emailbox.InstanceEmailbox.Addemail(ReadXml.GetString("Fight_OurFace") + (Hp_self - Hp_monster));
            }
            else
            {
                UIManager.instance.ShowRewardPanel(ReadXml.GetString("Fight_LittleWin"), Hp_self - Hp_monster, "face",null,null);
            }
            DestroyPanel();
        }
    }

   
    /// <summary>
    /// Binds runaway to a chat that destroys the panel when it ends. The no-trick lines load before
    /// init_fight, so they exist before the first player turn.
    /// </summary>
    void Start()
    {
        canvasgroup = GetComponent<CanvasGroup>();
        runaway = transform.Find("runaway").gameObject;
        EventTriggerListener.Get(runaway).onClick = (GameObject go) =>
        {
            chat_manager.InstanceChatManager.start_chat(93001, 0, 0, () => { DestroyPanel(); },null,null,string.Empty);
            
        };

        no_trick_dialogue = new List<string>();
        RoundText = transform.Find("RoundText").GetComponent<Text>();
        RoundText.text = string.Empty;
        // Reads the localized keys Fight_NoTrick1 through Fight_NoTrick10.
        for (int i = 1; i <= 10; i++)
        {
            no_trick_dialogue.Add(  ReadXml.GetString("Fight_NoTrick" + i));
        }


        init_fight();
        print(hp_monster_max);
        
    }
    /// <summary>
    /// Leaving the fight by any path restores the main background music.
    /// </summary>
    void DestroyPanel()
    {
        Destroy(gameObject);
        audio_manager.InstanceAudioManager.PlayMainBGM();
    }
}
