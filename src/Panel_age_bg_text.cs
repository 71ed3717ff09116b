/*
 * Shows the player's age, rounded up, with the age suffix from the string table on this text. It
 * updates the text on each "refresh_ui_data" message. On hover it shows a tip with the age, the
 * current round and, when the round is not a multiple of 4, a month part.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Panel_age_bg_text : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        string str = string.Empty;

        // The month part is added only when the round is not a multiple of 4, e.g. round 5 gives
        // (15) % 4 = 3.
        if ((player_data.Instance.Round_current) % 4 != 0)
        {
            str = string.Format(ReadXml.GetString("MonthAge"), (3 * player_data.Instance.Round_current) % 4);
        }

        // Arguments to the "CurrentAge" format are the age rounded up and the round number; the
        // month text is added at the end.
        tips_property_manager.instance.panel_tips(string.Format(ReadXml.GetString("CurrentAge"), Mathf.CeilToInt(player_data.Instance.age), player_data.Instance.Round_current) + str
            , gameObject, 0, 0, 0, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Removes the tip shown on hover.
        tips_property_manager.instance.remove_paneltips();
    }




    public void updatevalue(keyValueUpdate keyValue)
    {
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.age).ToString() + ReadXml.GetString("Age");

    }
    // Use this for initialization
    void Start()
    {
        // Start writes the text once, so it is correct before the first refresh message arrives.
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.age).ToString() + ReadXml.GetString("Age");
        MessageCenter.AddMsgListener("refresh_ui_data", updatevalue);
    }


    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", updatevalue);
    }
}
