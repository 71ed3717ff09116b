using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A save started from the title screen, then on its Canvas the managers that the main screen's
/// side panels read, as the Main scene holds them: the skill and task side with their badges and
/// cues (their lists there stay hidden; the pushed panels show them), tricks, mail, activities,
/// effects, the feed, tips, chat and guides.
/// </summary>
public abstract class SidePanelTest : GameTest
{
    protected Transform Canvas;
    protected @record Rec { get { return record_manager.InstanceManagerRecord.CurrentRecord; } }

    /// <summary>
    /// Starts a save for a boy in round 3; prepare changes the record before the managers read it.
    /// </summary>
    protected void StartGame(System.Action prepare = null)
    {
        Run("call Canvas/gatemenu gatemenu.open_restart");
        Run("type Canvas/gatemenu/Panel_restart(Clone)/Panel/InputField/Text Smith");
        Run("call Canvas/gatemenu/Panel_restart(Clone) Panel_restart.restart");
        Run("wait 0.1");
        Canvas = Find("Canvas").transform;
        Object.Destroy(Find("Canvas/Panel_newgame(Clone)"));
        Rec.playerSex = 1;
        Rec.round_current = 3;
        if (prepare != null)
            prepare();
        Add("effect_data").AddComponent<effect_data>();
        Add("emailbox").AddComponent<emailbox>().PrefabEmail = Resources.Load<GameObject>("UI/Main_ui/email");
        Add("tips").AddComponent<tips_property_manager>();
        Add("lifeprocess_manager").AddComponent<lifeprocess_manager>();
        Add("chat").AddComponent<chat_manager>();
        Add("guide").AddComponent<guide_manager>();
        Add("trick").AddComponent<trick_manager>().itemobj.SetActive(false);
        Add("mail").AddComponent<mail_manager>();
        Add("activity").AddComponent<activity_manager_daily>();
        GameObject side = Add("Panel_mainplay");
        foreach (string hidden in new[] { "Toggle_learn/cue", "Toggle_task/cue", "mask/learn/LearnItems", "mask/task/list_task" })
            side.transform.Find(hidden).gameObject.SetActive(false);
        side.AddComponent<skill_manager>();
        side.AddComponent<task_manager>();
        Run("wait 0.1");
    }

    GameObject Add(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(Canvas);
        return go;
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
