using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A save started into the main screen, whose scene holds the managers that its side panels read:
/// the skill and task side with their badges and cues (their lists there stay hidden; the pushed
/// panels show them), tricks, mail, activities, effects, the feed, tips, chat and guides.
/// </summary>
public abstract class SidePanelTest : GameTest
{
    protected @record Rec { get { return record_manager.InstanceManagerRecord.CurrentRecord; } }

    /// <summary>
    /// Starts a save for a boy in round 3; prepare changes the record before the main screen reads it.
    /// </summary>
    protected void StartGame(System.Action prepare = null)
    {
        StartSave(1, () =>
        {
            Rec.round_current = 3;
            if (prepare != null)
                prepare();
        });
    }

    protected bool Active(string path)
    {
        GameObject go = Find(path);
        return go != null && go.activeSelf;
    }

    protected string[] Children(string path)
    {
        return Find(path).transform.Cast<Transform>().Select(t => t.name).ToArray();
    }

    protected bool Fed(string key)
    {
        return Find("Canvas/emailbox").GetComponentsInChildren<Text>().Any(t => t.text.Contains(ReadXml.GetString(key)));
    }

    protected void Effect(int id)
    {
        EngineLoop.Frame(() => effect_data.Instance.Effect(id));
    }
}
