/*
 * Shows the player's Face value rounded up, registers itself in player_data and redraws on each
 * refresh_ui_data message.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Panel_face_bg_text : MonoBehaviour {
    private void Start()
    {
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Face).ToString();
        player_data.Instance.panel_face_text = gameObject;
        MessageCenter.AddMsgListener("refresh_ui_data", updatevalue);
    }

    /// <summary>
    /// The message payload is ignored; the value is reread from player data.
    /// </summary>
    public void updatevalue(keyValueUpdate keyValue)
    {
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Face).ToString();
    }

    private void OnDestroy()
    {
        // Unsubscribes so the message center stops calling this object once destroyed.
        MessageCenter.RemoveMsgListener("refresh_ui_data", updatevalue);
    }
}
