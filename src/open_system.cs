using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the main screen's systems as their rounds come, and the parents' alertness.
/// </summary>
public class open_system : MonoBehaviour
{
    public static open_system InstanceOpenSystem;

    public GameObject skillbutton;
    public GameObject ParentdreamGameObject;
    public GameObject PressureGameObject;
    public GameObject FacerewardGameObject;
    public GameObject MoneyGameObject;
    public GameObject ShopGameObject;
    public GameObject GirlGameObject;

    void Awake()
    {
        InstanceOpenSystem = this;
        // Listens before guide_manager's Start, so a refresh shows the systems before a guide
        // looks for them (a continued save shows them at once, and round 8 has its bars).
        MessageCenter.AddMsgListener("refresh_ui_data", show_open);
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", show_open);
    }

    /// <summary>
    /// Shows each system whose round has come, as week_player.system_open does without its
    /// one-time effects.
    /// </summary>
    void show_open(keyValueUpdate kv)
    {
        int round = player_data.Instance.Round_current;
        if (round >= player_data.skill_open_round) opensystem(skillbutton);
        if (round >= player_data.pressure_open_round) { opensystem(ParentdreamGameObject); opensystem(PressureGameObject); }
        if (round >= player_data.facereward_open_round) opensystem(FacerewardGameObject);
        if (round >= player_data.shop_open_round) { opensystem(MoneyGameObject); opensystem(ShopGameObject); }
        if (round >= player_data.girl_open_round) opensystem(GirlGameObject);
    }

    public void opensystem(GameObject button)
    {
        button.SetActive(true);
    }

    /// <summary>
    /// Shows how alert the parents are (out of 100), then goes on.
    /// </summary>
    public void AlertTalkInPanel(int alertness, begintalkoverAction done)
    {
        transform.Find("Alert").GetComponent<Slider>().value = alertness / 100f;
        if (done != null)
            done();
    }
}
