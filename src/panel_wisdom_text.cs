/*
 * Keeps a Text showing the player's wisdom rounded up, refreshing it on every "refresh_ui_data"
 * message while the object exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class panel_wisdom_text : MonoBehaviour
{
    public void updatevalue(keyValueUpdate keyValue)
    {
        // The message payload is not used; the value is read from player_data each time. For
        // example, a wisdom of 12.1 shows as 13.
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Wisdom).ToString();
    }
    // Use this for initialization
    void Start()
    {
        player_data.Instance.panel_wisdom_text = gameObject;
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Wisdom).ToString();

        MessageCenter.AddMsgListener("refresh_ui_data", updatevalue);

    }
    private void OnDestroy()
    {
        // Removing the listener stops the message center from calling updatevalue on a destroyed
        // object.
        MessageCenter.RemoveMsgListener("refresh_ui_data", updatevalue);
    }

}
