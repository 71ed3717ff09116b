/*
 * Drives the main menu panel: Start wires the pause, partner and plan buttons and subscribes to
 * the UI refresh message. After that, each refresh swaps the plan button's sprite and rebinds its
 * click. The plan button opens the planner only when the action manager's list is empty, and it is
 * not bound at all once the current round reaches the end round. OnEnter and OnExit are the
 * panel-stack hooks: OnEnter restores visibility on re-entry, and OnExit removes the panel from
 * the manager's dictionary before destroying it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Panel_mainMenu : BasePanel
{

    CanvasGroup canvasgroup;

    public GameObject SettingGameObject;

    #region unity life cycle
    public override void OnEnter()
    {
        // The first entry only caches the CanvasGroup; later entries make the panel visible and
        // clickable again, with alpha 1 and raycasts on.
        if (canvasgroup == null)
        {
            canvasgroup = GetComponent<CanvasGroup>();
        }
        else
        {
            canvasgroup.blocksRaycasts = true;
            canvasgroup.alpha = 1;
        }
    }

    public override void OnPause()
    {


    }

    public override void OnExit()
    {
        // The mainMenu entry is removed from the manager's dictionary before the object is
        // destroyed.
        UIManager.instance.remove_from_PanelDict(UIPanelType.mainMenu);
        Destroy(this.gameObject);
    }

    public override void OnResume()
    { }
    #endregion
    void Start()
    {
        MessageCenter.AddMsgListener(Message_type.refresh_ui_data, updatevalue);
        

        canvasgroup = GetComponent<CanvasGroup>();



        gameObject.transform.Find("Button_pause").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The settings panel is created as a child of this menu at z -2.
            Instantiate(SettingGameObject, new Vector3(0, 0, -2), Quaternion.identity, gameObject.transform);
        });
        // A son courts the girls, a daughter meets the boys.
        gameObject.transform.Find("button_girl").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // IsBoy picks either the girl manager's prefab or the boys panel loaded from
            // Resources; whichever is picked is spawned as a child of this menu.
            Instantiate(record_manager.InstanceManagerRecord.IsBoy() ? girlmanager.InstanceGirlmanager.PanelGameObject : Resources.Load<GameObject>("UI/Boys/Panel_Boys"), gameObject.transform);
        });
        anpai();
    }
    /// <summary>
    /// 绑定安排按钮
    /// </summary>
    public void anpai()
    {
        // At or past the end round the plan button is left unbound, and last_round runs instead
        // when a week_player instance exists.
        if(player_data.Instance.Round_current>=player_data.end_round)
        {
            if(week_player.instance!=null)
            {
                week_player.instance.last_round();
            }
            return;
        }
        
        gameObject.transform.Find("plan_button").gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Any entries left in the action list block planning: the action panel shakes and the
            // remaining count is printed instead of the planner opening.
            if (action_manager.Instance.ActionGameObjectsliList.Count != 0)
            {
                action_manager.Instance.shakepanel();
                print("还有没完成的" + action_manager.Instance.ActionGameObjectsliList.Count);


            }
            else
                Instantiate(Resources.Load("UI/panel_plan/Panel_plan"), new Vector3(0, 0, -2), Quaternion.identity, gameObject.transform);
        });
    }
    private void updatevalue(keyValueUpdate kv)
    {
        // Potentiality below 10 selects the able sprite; 10 or more selects the other one.
        if(player_data.Instance.Potentiality <10)
        {
            gameObject.transform.Find("plan_button").GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/button/button_anpai_able", typeof(Sprite)) as Sprite;
        }
        else
        {
            gameObject.transform.Find("plan_button").GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/button/button_anpai_unalbe", typeof(Sprite)) as Sprite;
        }
        // Clearing the listeners before anpai rebinds keeps each refresh from stacking one more
        // click handler on the plan button.
        gameObject.transform.Find("plan_button").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
    

        anpai();
    }
    private void OnDestroy()
    {
        // Matches the subscription made in Start.
        MessageCenter.RemoveMsgListener(Message_type.refresh_ui_data, updatevalue);
    }

}
