/*
 * Keeps a text label showing potential as rounded-up current over maximum, e.g. 7.2 and 20 give
 * "8/20"; it registers itself with player_data, redraws on each refresh_ui_data message and
 * unsubscribes on destroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class panel_potential_text : MonoBehaviour {


    public void updatevalue(keyValueUpdate keyValue)
    {
       gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Potentiality) + "/" + player_data.Instance.Potential_max;
    }
    void Start () {
        player_data.Instance.panel_potential_text = gameObject;

        // 初始化时候的赋值
        gameObject.GetComponent<Text>().text = Mathf.CeilToInt(player_data.Instance.Potentiality) + "/" + player_data.Instance.Potential_max;

        MessageCenter.AddMsgListener("refresh_ui_data", updatevalue);

    }
    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", updatevalue);
    }

}
