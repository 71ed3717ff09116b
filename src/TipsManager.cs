using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short messages that show over the scene's Canvas for two seconds; kind 2 is the highlighted
/// style.
/// </summary>
public class TipsManager
{
    static TipsManager tipsManager;

    public static TipsManager instance
    {
        get
        {
            if (tipsManager == null)
                tipsManager = new TipsManager();
            return tipsManager;
        }
    }

    public void AddTips(string text, int kind = 1)
    {
        Debug.Log("Tip: " + text);
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas == null)
            return;
        GameObject tip = new GameObject("Tips");
        tip.transform.SetParent(canvas.transform);
        Text label = tip.AddComponent<Text>();
        label.text = text;
        label.color = kind == 2 ? Color.yellow : Color.white;
        Object.Destroy(tip, 2f);
    }
}
