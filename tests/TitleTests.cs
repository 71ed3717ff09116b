/*
 * Exercises the title screen and the save records through the gatemenu object. OpenNaming reaches
 * the naming panel by whichever route gatemenu.open_restart takes. NewSave types a name, submits
 * it, and then destroys every "(Clone)" panel under the menu, so the next call starts from the
 * bare menu. The tests cover name checks, the save list after Restart, deletion behind a
 * confirmation, continuing a save into the loading scene, and achievement reporting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The title screen and the saves.
/// </summary>
public class TitleTests : GameTest
{
    const string Menu = "Canvas/gatemenu";
    const string Naming = Menu + "/Panel_restart(Clone)";

    /// <summary>
    /// Opens the naming panel from the title screen: at once without saves, else from an empty
    /// slot of the save list. Returns its path.
    /// </summary>
    string OpenNaming()
    {
        Run("call " + Menu + " gatemenu.open_restart");
        // Without saves, open_restart spawns the naming panel at once; otherwise it shows the save
        // list.
        if (Find(Naming) != null)
            return Naming;
        Transform list = Find(Menu + "/Panel_RecordList(Clone)/Bg/List").transform;
        // The last child is taken as the empty slot, because the list puts named saves first and
        // blanks after them.
        EngineLoop.Click(list.GetChild(list.childCount - 1).gameObject);
        return Naming;
    }

    void NewSave(string name)
    {
        string naming = OpenNaming();
        Run("type " + naming + "/Panel/InputField/Text " + name);
        Run("call " + naming + " Panel_restart.restart");
        Run("wait 0.1");
        // ToList fixes the set of panels before any is destroyed, and the wait after it lets
        // Unity's deferred Object.Destroy take effect.
        foreach (Transform panel in Find(Menu).transform.Cast<Transform>().Where(t => t.name.EndsWith("(Clone)")).ToList())
            Object.Destroy(panel.gameObject);
        Run("wait 0.1");
    }

    [Fact]
    public void Title_screen_shows_menu_and_build_number_and_opens_naming_without_saves()
    {
        Assert.Equal("Version: " + DEF.BuildNumber, Text(Menu + "/Text_BuildNumber"));
        Assert.NotNull(Find(Menu + "/menu/startgame"));
        Run("call " + Menu + " gatemenu.open_restart");
        Assert.NotNull(Find(Naming));
        Assert.Null(Find(Menu + "/Panel_RecordList(Clone)"));
    }

    [Fact]
    public void New_save_is_named_checked_and_summed_up()
    {
        Run("call " + Menu + " gatemenu.open_restart");
        // An empty name is refused: the panel stays open and no record is created.
        Run("call " + Naming + " Panel_restart.restart");
        Assert.NotNull(Find(Naming));
        Assert.Empty(record_manager.InstanceManagerRecord.RecordsList);

        // A banned name shows Record_Ban and keeps the text active.
        Run("type " + Naming + "/Panel/InputField/Text a stupid name");
        Run("call " + Naming + " Panel_restart.restart");
        Assert.Equal(ReadXml.GetString("Record_Ban"), Text(Naming + "/Text"));
        Assert.True(Find(Naming + "/Text").activeSelf);

        // An accepted name closes the naming panel and opens the summary at generation 1.
        Run("type " + Naming + "/Panel/InputField/Text Smith");
        Run("call " + Naming + " Panel_restart.restart");
        Assert.Null(Find(Naming));
        Assert.Equal("Smith", Text("Canvas/gatemenu/Panel_newgame(Clone)/name"));
        Assert.Equal(string.Format(ReadXml.GetString("FamilyRecord_Generation"), 1), Text("Canvas/gatemenu/Panel_newgame(Clone)/generation"));

        // The wait lets the summary settle before the menu is used again.
        Run("wait 0.1");
        string naming = OpenNaming();
        Run("type " + naming + "/Panel/InputField/Text Smith");
        Run("call " + naming + " Panel_restart.restart");
        // A repeated name shows Record_SameName, and the single record is left as it was.
        Assert.Equal(ReadXml.GetString("Record_SameName"), Text(naming + "/Text"));
        Assert.Single(record_manager.InstanceManagerRecord.RecordsList);
    }

    [Fact]
    public void Saves_are_listed_after_a_restart_continued_and_deleted_after_asking()
    {
        NewSave("Smith");
        NewSave("Jones");
        // The most recent save is a daughter's: the title screen reads none of it.
        record_manager.InstanceManagerRecord.CurrentRecord.playerSex = 2;
        // save_data writes the change before Restart reloads from storage.
        record_manager.InstanceManagerRecord.save_data();
        Restart();
        NoErrors();

        Run("call " + Menu + " gatemenu.open_restart");
        string list = Menu + "/Panel_RecordList(Clone)/Bg/List";
        string[] names = Find(list).transform.Cast<Transform>().Select(t => t.Find("Name").GetComponent<Text>().text).ToArray();
        // The list always has five slots: the two saves in order, then three blanks.
        Assert.Equal(new[] { "Smith", "Jones", "", "", "" }, names);

        Run("click " + list + "/Item_RecordList(Clone)");
        string summary = "Canvas/gatemenu/Panel_newgame(Clone)";
        Assert.Equal("Smith", Text(summary + "/name"));
        Run("click " + summary + "/Button_DeleteRecord");
        // The delete button alone removes nothing; only Button1 of the check panel confirms the
        // deletion.
        Assert.Equal(2, record_manager.InstanceManagerRecord.RecordsList.Count);
        Run("click " + Menu + "/Panel_Check(Clone)/Button1");
        Run("wait 0.1");
        Restart();
        // After a restart only Jones remains, so the deletion was stored.
        Assert.Equal(new[] { "Jones" }, record_manager.InstanceManagerRecord.RecordsList.Select(r => r.Name));

        Run("call " + Menu + " gatemenu.open_restart");
        Run("click " + list + "/Item_RecordList(Clone)");
        Run("call " + summary + " panel_startgames.begin");
        Assert.Equal("Jones", record_manager.InstanceManagerRecord.CurrentRecord.Name);
        // begin leaves the title screen for the loading slider.
        Assert.Null(Find(Menu));
        Assert.NotNull(Find("Canvas/Slider_loading"));
    }

    [Fact]
    public void Restart_from_a_summary_of_the_save_list_opens_the_naming_panel()
    {
        NewSave("Smith");
        Run("call " + Menu + " gatemenu.open_restart");
        Run("click " + Menu + "/Panel_RecordList(Clone)/Bg/List/Item_RecordList(Clone)");
        Run("call " + Menu + "/Panel_newgame(Clone) panel_startgames.restart");
        // Opened from the summary, the naming panel sits directly under Canvas rather than under
        // gatemenu.
        Assert.NotNull(Find("Canvas/Panel_restart(Clone)"));
        NoErrors();
    }

    [Fact]
    public void Achievement_reaches_steam_which_drops_it_while_not_running()
    {
        global_data.InstanceGlobalData.SetAchievement("FirstClass");
        int set = Log.FindIndex(l => l.Contains("Achievement: FirstClass"));
        Assert.True(set >= 0);
        // The drop message must be the very next log line after the achievement line, and the only
        // error allowed is the one from SteamAPI_Init.
        Assert.Contains("dropped: Steam is not running", Log[set + 1]);
        Assert.DoesNotContain(Log, l => l.StartsWith("[Error] ") && !l.Contains("SteamAPI_Init"));
    }
}
