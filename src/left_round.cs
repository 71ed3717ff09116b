/*
 * Shows how many rounds remain in the current block of five, updated on each "refresh_ui_data"
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
public class left_round : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // The text changes only when a refresh message arrives.
        MessageCenter.AddMsgListener("refresh_ui_data", refreshui);
    }
    void refreshui(keyValueUpdate kv)
    {
        // Gives 5 - round % 5, so the value runs from 5 to 1; round 7 gives 3, and round 10 gives
        // 5.
        gameObject.GetComponent<Text>().text = (5 - (player_data.Instance.Round_current) % 5).ToString();
    }
    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", refreshui);
    }
}
