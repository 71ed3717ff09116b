using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A son courts the girls, a daughter meets the boys: the panels behind the main screen's girl
/// button, the invitations, the company slots, the boys' events and the close friend's event.
/// </summary>
public class CourtingTests : GameTest
{
    const string Main = "Canvas/Panel_mainMenu(Clone)";
    const string Girls = Main + "/Panel_girls(Clone)";
    const string Gifts = Main + "/girl_chat(Clone)/Panel/";
    const string Boys = Main + "/Panel_Boys(Clone)";
    const string Chat = "Canvas/chat/Panel_chat(Clone)";

    /// <summary>
    /// A new save of a son (1) or a daughter (2), on the main screen in the week the girl button
    /// opens.
    /// </summary>
    void NewGame(int sex)
    {
        Run("call Canvas/gatemenu gatemenu.open_restart");
        Run("type Canvas/gatemenu/Panel_restart(Clone)/Panel/InputField/Text Smith");
        Run("call Canvas/gatemenu/Panel_restart(Clone) Panel_restart.restart");
        record_manager.InstanceManagerRecord.CurrentRecord.playerSex = sex;
        Run("call Canvas/Panel_newgame(Clone) panel_startgames.begin");
        Run("wait 0.3");
        player_data.Instance.Potentiality = 0;
        MessageCenter.sendMessage("refresh_ui_data");
        SetRound(13);
        PlayWeek();
    }

    void SetRound(int round)
    {
        Run("type " + Main + "/CurrentRound/InputField " + round);
        Run("click " + Main + "/CurrentRound");
    }

    /// <summary>
    /// Clears the week's actions, plans six processes and turns the week.
    /// </summary>
    void PlayWeek()
    {
        while (action_manager.Instance.ActionGameObjectsliList.Count > 0)
            action_manager.Instance.ActionGameObjectsliList.RemoveAt(0);
        Run("click " + Main + "/plan_button");
        Run("wait 0.3");
        for (int i = 0; i < 6; i++)
            Run("click " + Main + "/Panel_plan(Clone)/info/Button_Arrange");
        Run("call " + Main + "/Panel_plan(Clone)/Panel/Button_start NextRound.buttonclick");
        Run("wait 0.2");
    }

    /// <summary>
    /// Lets each chat line type out and clicks it away, until no line is left.
    /// </summary>
    void ReadChats()
    {
        for (int i = 0; i < 10 && Find(Chat) != null; i++)
        {
            Run("wait 4");
            Run("click " + Chat);
        }
        Run("wait 0.1");
    }

    string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    bool Logged(string text)
    {
        return Log.Any(l => l.Contains(text));
    }

    [Fact]
    public void A_sons_girls_panel_lists_each_girl_with_her_affection()
    {
        NewGame(1);
        Assert.True(Find(Main + "/button_girl").activeSelf);
        girlmanager.InstanceGirlmanager.GirlsDictionary[1002] = 35;
        Run("click " + Main + "/button_girl");
        Run("wait 0.3");
        Transform list = Find(Girls + "/Panel/list").transform;
        Assert.Equal(7, list.childCount);
        Assert.Equal("Lily", Text(Girls + "/Panel/list/1001/Button_Name/Text_Name"));
        Assert.Equal("35", Text(Girls + "/Panel/list/1002/loving"));
        Assert.True(Find(Girls + "/Panel/list/1002/Heart").activeSelf);
        Assert.False(list.GetChild(4).gameObject.activeSelf);
        Run("click " + Girls + "/Panel/list/1001/Button_Name");
        Assert.Equal("Likes books.", Text(Girls + "/girl_info(Clone)/desc"));
    }

    [Fact]
    public void Talking_to_a_girl_needs_her_stat_and_costs_potential()
    {
        NewGame(1);
        Run("click " + Main + "/button_girl");
        player_data.Instance.Potentiality = 50;
        Run("click " + Girls + "/Panel/Bgs/girl_bg1");
        Run("wait 3");
        Assert.Equal("She only nods and walks on.", Text(Chat + "/Text"));
        Assert.Equal(50, player_data.Instance.Potentiality);
        ReadChats();
        player_data.Instance.Iq = 20;
        player_data.Instance.Potentiality = 10;
        Run("click " + Girls + "/Panel/Bgs/girl_bg1");
        Assert.True(Logged("Tip: " + ReadXml.GetString("PotentialityNotEnough")));
        player_data.Instance.Potentiality = 50;
        Run("click " + Girls + "/Panel/Bgs/girl_bg1");
        Run("wait 0.1");
        Assert.Equal(30, player_data.Instance.Potentiality);
        Assert.Null(Find(Girls));
        Assert.Equal("Concert tickets", Text(Gifts + "Button3/Text"));
        Assert.False(Find(Gifts + "Button4").activeSelf);
        Assert.InRange(girlmanager.InstanceGirlmanager.alertness, 20, 44);
    }

    /// <summary>
    /// Talks to a girl (slot 1 Lily, slot 2 Rose) and gives her the concert tickets.
    /// </summary>
    void GiveTickets(int slot)
    {
        Run("click " + Main + "/button_girl");
        player_data.Instance.Potentiality = 50;
        player_data.Instance.Iq = player_data.Instance.Stamination = 20;
        Run("click " + Girls + "/Panel/Bgs/girl_bg" + slot);
        Run("click " + Gifts + "Button3");
    }

    [Fact]
    public void A_gift_costs_money_and_changes_affection_by_the_girls_liking()
    {
        NewGame(1);
        player_data.Instance.Money = 20;
        GiveTickets(1);
        Assert.True(Logged("Tip: " + ReadXml.GetString("MoneyNotEnough")));
        Assert.Equal(0, girlmanager.InstanceGirlmanager.GirlsDictionary[1001]);
        player_data.Instance.Money = 70;
        Run("click " + Gifts + "Button3");
        Assert.Equal(40, player_data.Instance.Money);
        Assert.Equal(15, girlmanager.InstanceGirlmanager.GirlsDictionary[1001]);
        Run("wait 4");
        Assert.Equal("I got you a little something.", Text(Chat + "/Text"));
        Run("click " + Chat);
        Run("wait 3");
        Assert.Equal("I love it, thank you!", Text(Chat + "/Text"));
        ReadChats();
        GiveTickets(2);
        Assert.Equal(-5, girlmanager.InstanceGirlmanager.GirlsDictionary[1002]);
        Run("wait 4");
        Run("click " + Chat);
        Run("wait 3");
        Assert.Equal("That's not for me.", Text(Chat + "/Text"));
    }

    [Fact]
    public void The_girls_achievements_come_at_their_thresholds()
    {
        NewGame(1);
        player_data.Instance.Money = 100;
        var girls = girlmanager.InstanceGirlmanager.GirlsDictionary;
        foreach (int id in girls.Keys.ToList())
            girls[id] = 60;
        girls[1001] = 60;
        girls[1002] = 59;
        GiveTickets(1);
        Assert.Equal(75, girls[1001]);
        Assert.False(Logged("Achievement: Love is like tide"));
        ReadChats();
        GiveTickets(1);
        Assert.Equal(90, girls[1001]);
        Assert.True(Logged("Achievement: Love is like tide"));
        Assert.False(Logged("Achievement: Sister master"));
        ReadChats();
        girls[1002] = 70;
        GiveTickets(2);
        Assert.True(Logged("Achievement: Sister master"));
    }
}
