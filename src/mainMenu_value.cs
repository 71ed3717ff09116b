/*
 * Listens for "refresh_ui_data" and runs getchilds on start and on each refresh. At present
 * getchilds only checks whether the main menu panel is listed in the UI manager's panel
 * dictionary.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class mainMenu_value : MonoBehaviour
{
    public ArrayList obj_list = new ArrayList();
    public GameObject text_obj;
    public void getchilds(keyValueUpdate kv = null)
    {
        // Returns at once when the main menu panel is not listed.
        if (!UIManager.instance.PanelDict.ContainsKey(UIPanelType.mainMenu))
        {
            return;
        }
    }
    // Use this for initialization
    void Start()
    {
        getchilds(null);
        // Removed in OnDestroy.
        MessageCenter.AddMsgListener("refresh_ui_data", getchilds);

    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", getchilds);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
