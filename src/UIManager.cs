using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lives on a scene's Canvas (on the title screen, on its gatemenu). Keeps the stack of open
/// panels, each loaded once from "UIpanel/Panel_" + its UIPanelType name, and opens the check and
/// reward dialogs.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public Dictionary<UIPanelType, BasePanel> PanelDict = new Dictionary<UIPanelType, BasePanel>();
    public Stack<BasePanel> panelStack { get; set; }

    public Transform Canvas_transform { get { return transform; } }

    /// <summary>
    /// The main screen panel.
    /// </summary>
    public Transform MainMenu_transform { get { return GetPanel(UIPanelType.mainMenu).transform; } }

    void Awake()
    {
        instance = this;
        panelStack = new Stack<BasePanel>();
    }

    BasePanel GetPanel(UIPanelType type)
    {
        BasePanel panel;
        if (!PanelDict.TryGetValue(type, out panel))
        {
            GameObject prefab = Resources.Load<GameObject>("UIpanel/Panel_" + type);
            panel = Instantiate(prefab, Canvas_transform).GetComponent<BasePanel>();
            PanelDict.Add(type, panel);
        }
        return panel;
    }

    public void pushPanel(UIPanelType type)
    {
        if (panelStack.Count > 0)
            panelStack.Peek().OnPause();
        BasePanel panel = GetPanel(type);
        panelStack.Push(panel);
        panel.OnEnter();
    }

    public void popPanel()
    {
        if (panelStack.Count == 0)
            return;
        panelStack.Pop().OnExit();
        if (panelStack.Count > 0)
            panelStack.Peek().OnResume();
    }

    public void remove_from_PanelDict(UIPanelType type)
    {
        PanelDict.Remove(type);
    }

    /// <summary>
    /// Asks a question with two answers; each answer's delegate gets its button, a child of the
    /// dialog.
    /// </summary>
    public void ShowCheckPanel(CheckString checkString, EventTriggerListener.VoidDelegate confirm, EventTriggerListener.VoidDelegate cancel)
    {
        GameObject panel = Instantiate(Resources.Load<GameObject>("UIpanel/Panel_Check"), Canvas_transform);
        panel.GetComponent<Panel_Check>().Init(checkString, confirm, cancel);
    }

    /// <summary>
    /// Shows what was won: a title, the amount and the icon of its kind ("wisdom", "money" or
    /// "face"). Closing it calls onClose.
    /// </summary>
    public GameObject ShowRewardPanel(string title, int amount, string kind, EventTriggerListener.VoidDelegate onClose = null, Transform parent = null)
    {
        GameObject panel = Instantiate(Resources.Load<GameObject>("UIpanel/Panel_reward"), parent == null ? Canvas_transform : parent);
        Dictionary<string, Text> texts = UI.GetText(panel.transform);
        texts["Title"].text = title;
        texts["Amount"].text = "+" + amount;
        UI.GetImage(panel.transform)["Icon"].sprite = Resources.Load<Sprite>("UI/Main_ui/icon/" + kind);
        EventTriggerListener.Get(panel.transform.Find("Close").gameObject).onClick = go =>
        {
            Destroy(panel);
            if (onClose != null)
                onClose(go);
        };
        return panel;
    }
}
