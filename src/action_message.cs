/*
 * Message icon. `showtext` opens a message panel under this object's great-grandparent, showing
 * the row of the "message" table for this component's `id` field. The panel's button closes it.
 * The icon then destroys itself and is removed from the action manager's list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class action_message : MonoBehaviour //消息提示打印

{
    public int id;

    public GameObject PanelGameObject;

    public void showtext(int id)
    {
        id = this.id;
        var panel = Instantiate(PanelGameObject, gameObject.transform.parent.transform.parent.transform.parent.transform.position, Quaternion.identity, gameObject.transform.parent.transform.parent.transform.parent.transform);//开启点击消息框;
        print(id);
        panel.gameObject.transform.Find("Button").transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(panel.gameObject);
        });
        string str = ReadXml.GetData("message", id).GetString("desc");
        // The table stores line breaks as the two characters backslash and n, so they are turned
        // into real newlines here.
        panel.gameObject.transform.Find("Text").transform.GetComponent<Text>().text = str.Replace("\\n", "\n");
        Destroy(gameObject);
        action_manager.Instance.ActionGameObjectsliList.Remove(gameObject);//消息框列表中移除消息框
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
