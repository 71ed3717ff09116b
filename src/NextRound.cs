/*
 * Handles the next-round button, either holding the turn while actions are still pending or ending
 * the game, or advancing the round. The round advance runs in a fixed order: the boys'
 * end-of-round hook, then the increment with refresh, the new age, the week start, new boy events,
 * the life-process round step, and finally the plan panel is closed. The button background also
 * follows the potential on each "refresh_ui_data" message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NextRound : MonoBehaviour
{

    private NextRound instance;

    public static NextRound InstanceNextRound = null;
    public NextRound Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NextRound();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }
    /// <summary>
    /// 用来更换背景图
    /// </summary>
    public Sprite NornalImage;
    public Sprite ChangeImage;
    public GameObject TipsGameObject;


    void Start()
    {

        Instance = this;
        InstanceNextRound = this;
        MessageCenter.AddMsgListener("refresh_ui_data", refreshui);
        refreshui(null);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", refreshui);
    }

    public void buttonclick()
    {


        // While action objects are still listed, the panel shakes and the round does not advance.
        if (action_manager.Instance.ActionGameObjectsliList.Count != 0)
        {

            action_manager.Instance.shakepanel();


        }
        else
        {
            // Reaching the last round gives the normal ending before the shadow check, so the bad
            // ending only happens earlier.
            if (player_data.Instance.Round_current >=player_data.end_round)
            {
                ending_manager.IsntanceEndingManager.makeending();
                return;
            }

            print(player_data.Instance.Shadow);

            if(player_data.Instance.Shadow>=100)
            {
                ending_manager.IsntanceEndingManager.make_badend();
                return;
            }


            // The boys' round ends before the round turns.
            if (!record_manager.InstanceManagerRecord.IsBoy())
            {
                BoysManager.Instance.OnEndRound();
            }

            // The round number is raised first, so the age, week data and events below all read
            // the new round.
            nextRound(null);

            // The age comes from the week_data row of the new round.
            player_data.Instance.age = ReadXml.GetData("week_data", player_data.Instance.Round_current).GetInt("age");

            week_player.instance.week_start(player_data.Instance.Round_current);
            if (!record_manager.InstanceManagerRecord.IsBoy())
            {
                BoysManager.Instance.CreateEvent();
            }
            if (player_data.Instance.Round_current >= 1)
            {
                // The coroutine starts the manager's round processing and then yields a single
                // frame.
                StartCoroutine(processEnumerator());
            }

            Panel_plan.InstancePanelPlan.delete_panel();

        }



    }

    /// <summary>
    /// 回合加一
    /// </summary>
    public void nextRound(keyValueUpdate kv)
    {
        player_data.Instance.Round_current++;
        // Passing true for both shows the growth badge when a stage begins and plays that stage's
        // music.
        myplayer.instanceMyplayer.change(true, true);

        // The achievement is only granted in the first generation, once the round passes the value
        // stored for "FirstClass".
        if (player_data.Instance.Round_current > ReadXml.GetAchievement("FirstClass") && player_data.Instance.Generations == 1)
        {
            global_data.InstanceGlobalData.SetAchievement("FirstClass");
        }
        map_init.Instantce.change_listOfNaodong();
        map_init.Instantce.idelist_change();
        MessageCenter.sendMessage("refresh_ui_data", null);

    }

    private IEnumerator processEnumerator()
    {
        lifeprocess_manager.InstanceLifeprocessManager.RoundProcessBegin();

        yield return null;
    }

    /// <summary>
    /// The background follows the potential on every data refresh.
    /// </summary>
    void refreshui(keyValueUpdate kv)
    {
        if (player_data.Instance.Potentiality < 10)
        {
            // Below 10 potential the alternate background is shown; Start calls this once so the
            // first frame matches.
            gameObject.GetComponent<Image>().sprite = ChangeImage;


        }
        else
        {
            gameObject.GetComponent<Image>().sprite = NornalImage;
        }
    }

}
