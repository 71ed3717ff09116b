using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Maps the Text and Image components under a panel by the names of their objects.
/// </summary>
public static class UI
{
    public static Dictionary<string, Text> GetText(Transform root)
    {
        Dictionary<string, Text> texts = new Dictionary<string, Text>();
        foreach (Text t in root.GetComponentsInChildren<Text>(true))
            texts[t.gameObject.name] = t;
        return texts;
    }

    public static Dictionary<string, Image> GetImage(Transform root)
    {
        Dictionary<string, Image> images = new Dictionary<string, Image>();
        foreach (Image i in root.GetComponentsInChildren<Image>(true))
            images[i.gameObject.name] = i;
        return images;
    }
}
