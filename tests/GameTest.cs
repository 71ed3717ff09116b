using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh as the README's start does, on an empty save folder, and
/// reads what the game logs.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", SaveDir);
        EngineLoop.Log = Log.Add;
        Restart();
    }

    /// <summary>
    /// Ends the program and starts it again on the same save folder.
    /// </summary>
    protected void Restart()
    {
        EngineLoop.Reset();
        MessageCenter.ClearAllListener();
        // A new program reads the saves from disk again.
        typeof(record_manager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        player_data.Instance = new player_data();
        Program.Start();
    }

    /// <summary>
    /// Names a new save from the title screen, sets the child's sex (1 a son, 2 a daughter) and
    /// starts it: the loading scene, then the main screen. prepare changes the record before the
    /// main screen reads it.
    /// </summary>
    protected void StartSave(int sex = 1, Action prepare = null)
    {
        Run("call Canvas/gatemenu gatemenu.open_restart");
        Run("type Canvas/gatemenu/Panel_restart(Clone)/Panel/InputField/Text Smith");
        Run("call Canvas/gatemenu/Panel_restart(Clone) Panel_restart.restart");
        record_manager.InstanceManagerRecord.CurrentRecord.playerSex = sex;
        if (prepare != null)
            prepare();
        Run("call Canvas/gatemenu/Panel_newgame(Clone) panel_startgames.begin");
        Assert.NotNull(Find("Canvas/Slider_loading"));
        Run("wait 0.3");
    }

    /// <summary>
    /// Ends the program, starts it again and continues the first save of the list into the main
    /// screen.
    /// </summary>
    protected void ContinueSave()
    {
        Restart();
        Run("call Canvas/gatemenu gatemenu.open_restart");
        Run("click Canvas/gatemenu/Panel_RecordList(Clone)/Bg/List/Item_RecordList(Clone)");
        Run("call Canvas/gatemenu/Panel_newgame(Clone) panel_startgames.begin");
        Run("wait 0.3");
    }

    protected const string Main = "Canvas/Panel_mainMenu(Clone)";

    /// <summary>
    /// Sets the round with the main screen's round tool.
    /// </summary>
    protected void SetRound(int round)
    {
        Run("type " + Main + "/CurrentRound/InputField " + round);
        Run("click " + Main + "/CurrentRound");
    }

    /// <summary>
    /// Spends the potential as digging the brain map does: in the first round of a first
    /// generation that shows the plan button.
    /// </summary>
    protected void Dig()
    {
        player_data.Instance.Potentiality = 0;
        MessageCenter.sendMessage("refresh_ui_data");
        Run("wait 0.1");
    }

    /// <summary>
    /// Opens the planner, plans the shown process into all six slots and turns the week.
    /// </summary>
    protected void PlayWeek()
    {
        Run("click " + Main + "/plan_button");
        Run("wait 0.3");
        for (int i = 0; i < 6; i++)
            Run("click " + Main + "/Panel_plan(Clone)/info/Button_Arrange");
        Run("call " + Main + "/Panel_plan(Clone)/Panel/Button_start NextRound.buttonclick");
        Run("wait 0.2");
    }

    /// <summary>
    /// Learns an offered skill from the skill panel, as its button does.
    /// </summary>
    protected void LearnSkill(int id)
    {
        Run("call Canvas UIManager.pushPanel skill");
        Run("call Canvas/Panel_skill(Clone)/mask/learn/LearnItems/" + id + " skill.use_button");
        Run("wait 1.5");
        Run("call Canvas/Panel_skill(Clone) Panel_skill.OnclosePanel");
    }

    /// <summary>
    /// Drops the week's queued actions unread.
    /// </summary>
    protected void ClearActions()
    {
        foreach (GameObject action in action_manager.Instance.ActionGameObjectsliList)
            UnityEngine.Object.Destroy(action);
        action_manager.Instance.ActionGameObjectsliList.Clear();
        action_manager.Instance.ComedyList.Clear();
        Run("wait 0.1");
    }

    /// <summary>
    /// Nothing went wrong but Steam, which does not run here.
    /// </summary>
    protected void NoErrors()
    {
        Assert.DoesNotContain(Log, l => l.StartsWith("[Error] ") && !l.Contains("SteamAPI_Init"));
    }

    protected string Text(string path)
    {
        return Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected string Run(string command)
    {
        return Program.Run(command);
    }

    protected GameObject Find(string path)
    {
        return EngineLoop.FindPath(path);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        if (Directory.Exists(SaveDir))
            Directory.Delete(SaveDir, true);
    }
}
