/*
 * Shows the player's money, rounded up to a whole number, in this object's Text, setting it on
 * Awake and again on each UI refresh message until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
public class Panel_money_text : MonoBehaviour
{

    public void updatevalue(keyValueUpdate keyValue)
    {
        // CeilToInt rounds up, so 12.1 shows as 13.
        GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Money).ToString();

    }

    void Awake()
    {
        player_data.Instance.panel_money_text = gameObject;
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Money).ToString();
        MessageCenter.AddMsgListener(Message_type.refresh_ui_data, updatevalue);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener(Message_type.refresh_ui_data, updatevalue);
    }

}
