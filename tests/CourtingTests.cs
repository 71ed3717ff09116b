/*
 * Checks courting through the running game. Each test starts from NewGame, writes fields of
 * player_data and the managers' dictionaries directly, and then clicks UI paths, so every asserted
 * number follows from values set just before. Chat lines type out over time, so tests wait before
 * reading Chat text and call ReadChats to clear leftovers before the next click. GiveTickets and
 * OpenBoys bundle clicks that several tests repeat.
 */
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
    /// <summary>
    /// Paths ending in (Clone) name an instantiated prefab, so they resolve only while that panel
    /// is open; Gifts ends with a slash so a button name can be appended.
    /// </summary>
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
        StartSave(sex);
        player_data.Instance.Potentiality = 0;
        MessageCenter.sendMessage("refresh_ui_data");
        SetRound(13);
        ClearAndPlayWeek();
    }

    /// <summary>
    /// Clears the week's actions, plans six processes and turns the week.
    /// </summary>
    void ClearAndPlayWeek()
    {
        ClearActions();
        PlayWeek();
    }

    /// <summary>
    /// Lets each chat line type out and clicks it away, until no line is left.
    /// </summary>
    void ReadChats()
    {
        // The check runs before each pass, so with no chat open only the closing wait runs, and
        // the cap of ten passes ends the loop even if chats keep coming.
        for (int i = 0; i < 10 && Find(Chat) != null; i++)
        {
            Run("wait 4");
            Run("click " + Chat);
        }
        Run("wait 0.1");
    }

    /// <summary>
    /// Matches a substring anywhere in a captured log line, so callers pass the prefix as well,
    /// such as "Tip: " or "Achievement: ".
    /// </summary>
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
        // Potential is set after the panel opens; the first talk, with Iq still at its start
        // value, gets only a brush-off line and spends nothing, so 50 stays 50.
        player_data.Instance.Potentiality = 50;
        Run("click " + Girls + "/Panel/Bgs/girl_bg1");
        Run("wait 3");
        Assert.Equal("She only nods and walks on.", Text(Chat + "/Text"));
        Assert.Equal(50, player_data.Instance.Potentiality);
        ReadChats();
        // Iq 20 meets this girl's need, so potential now decides: 10 is refused with a tip, while
        // 50 goes through and falls to 30. A successful talk closes the girls panel and opens the
        // gift chat.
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
        // If money is short, only a tip is logged and the chat stays open, which lets the caller
        // click Button3 again.
        Run("click " + Gifts + "Button3");
    }

    [Fact]
    public void A_gift_costs_money_and_changes_affection_by_the_girls_liking()
    {
        NewGame(1);
        // Tickets cost 30: at 20 the gift is refused and 1001 stays at 0; at 70 it goes through,
        // leaving 40 and raising her to 15.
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
        // Slot 2 is key 1002, who dislikes the tickets, so she ends at -5; the 40 left covers this
        // second 30.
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
        // The keys are copied with ToList because the loop writes into the same dictionary, which
        // cannot change while its keys are being enumerated.
        foreach (int id in girls.Keys.ToList())
            girls[id] = 60;
        // Each gift adds 15 to 1001: 60 to 75 brings nothing, 75 to 90 brings "Love is like tide".
        // "Sister master" stays off while 1002 sits at 59; set to 70, she drops to 65 after her -5
        // gift, and it is then logged.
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

    /// <summary>
    /// Opens the boys panel, reading the new boys' meeting chats first.
    /// </summary>
    void OpenBoys()
    {
        Run("click " + Main + "/button_girl");
        ReadChats();
    }

    BoyRecord Boy(int id)
    {
        return BoysManager.Instance.BoysDictionary[id];
    }

    [Fact]
    public void A_daughters_boys_unlock_by_their_conditions_and_show_in_her_panel()
    {
        NewGame(2);
        // Boy 1 is known from the start; Iq 10 before a played week adds boy 2, and stamination 10
        // before the next adds boy 3, marked isNew.
        Assert.Equal(new[] { 1 }, BoysManager.Instance.BoysDictionary.Keys);
        player_data.Instance.Iq = 10;
        ClearAndPlayWeek();
        Assert.Equal(new[] { 1, 2 }, BoysManager.Instance.BoysDictionary.Keys);
        Assert.True(Find(Main + "/button_girl/GirlRedPoint").activeSelf);
        OpenBoys();
        Assert.False(Find(Main + "/button_girl/GirlRedPoint").activeSelf);
        // Every row is named Item_Boy(Clone), so his row is reached through its Head2 child and
        // then the parent.
        Transform leo = Find(Boys + "/RightBg/BoysList/Item_Boy(Clone)/Head2").transform.parent;
        Assert.Equal("Leo", leo.Find("Name").GetComponent<Text>().text);
        Assert.Equal("Stranger", leo.Find("Tag").GetComponent<Text>().text);
        Assert.Equal("Study buddy", Text(Boys + "/LeftBg/Type1/TypeBg/Type"));
        Assert.True(Find(Boys + "/LeftBg/Type2/Lock").activeSelf);
        Run("click " + Boys + "/Close");
        player_data.Instance.Stamination = 10;
        ClearAndPlayWeek();
        Assert.True(Boy(3).isNew);
    }

    [Fact]
    public void An_invitation_costs_potential_and_raises_alertness()
    {
        NewGame(2);
        player_data.Instance.Iq = 0;
        ClearAndPlayWeek();
        Assert.Equal(1, Boy(1).inviteId);
        OpenBoys();
        Assert.Equal("1", Text(Boys + "/Invite/InviteNumberBg/InviteNumber"));
        Run("click " + Boys + "/Invite");
        string invite = Boys + "/Panel_BoyInvite/InviteBg/Scroll View/Viewport/List/Item_BoyInvite(Clone)";
        Assert.Equal("A film on Saturday?", Text(invite + "/Desc"));
        // At 10 the accept is refused and affection stays 10; at 50 it costs 20, adds 5 to make
        // 15, clears inviteId to 0 and records invitation 1 in HadInvites.
        player_data.Instance.Potentiality = 10;
        Run("click " + invite + "/Accept");
        Assert.True(Logged("Tip: " + ReadXml.GetString("PotentialityNotEnough")));
        Assert.Equal(10, Boy(1).loving);
        player_data.Instance.Potentiality = 50;
        Run("click " + invite + "/Accept");
        Assert.Equal(30, player_data.Instance.Potentiality);
        Assert.Equal(15, Boy(1).loving);
        Assert.Equal(0, Boy(1).inviteId);
        Assert.Contains(1, Boy(1).HadInvites);
        Run("wait 3");
        Assert.Equal("Sam", Text(Chat + "/name/Text"));
        ReadChats();
        // The Alert slider shows alertness divided by 100, so 30 would show as 0.3.
        Assert.InRange(BoysManager.Instance.alertness, 20, 44);
        Assert.Equal(BoysManager.Instance.alertness / 100f, Find(Main + "/Alert").GetComponent<Slider>().value);
        Assert.Null(Find(invite));
    }

    [Fact]
    public void A_boy_in_a_company_slot_gives_his_bonus_each_week()
    {
        NewGame(2);
        player_data.Instance.Iq = 10;
        ClearAndPlayWeek();
        OpenBoys();
        // Clicking the slot image turns on SelectMask, and the next boy clicked fills that slot;
        // companyTypes holds one flag per slot type, so {true, false, false} means slot 1 only.
        Run("click " + Boys + "/LeftBg/Type1/Image1");
        Assert.True(Find(Boys + "/RightBg/BoysList/SelectMask").activeSelf);
        Run("click " + Boys + "/RightBg/BoysList/Item_Boy(Clone)/Head2");
        Assert.Equal(new[] { true, false, false }, Boy(2).companyTypes);
        Assert.Equal("boy_leo", Find(Boys + "/LeftBg/Type1/Image1").GetComponent<Image>().sprite.name);
        // Iq gain is measured over one week with boy 2 in slot 1 and over one week after he is
        // clicked out; the gains differ by 2. His affection reads 12 after both weeks.
        float iq = player_data.Instance.Iq;
        ClearAndPlayWeek();
        float withLeo = player_data.Instance.Iq - iq;
        Assert.Equal(12, Boy(2).loving);
        Run("click " + Boys + "/LeftBg/Type1/Image1");
        Run("click " + Boys + "/RightBg/BoysList/Item_Boy(Clone)/Head2");
        Assert.False(Boy(2).companyTypes[0]);
        iq = player_data.Instance.Iq;
        ClearAndPlayWeek();
        Assert.Equal(2, withLeo - (player_data.Instance.Iq - iq));
        Assert.Equal(12, Boy(2).loving);
    }

    [Fact]
    public void A_boys_event_offers_three_paid_options_that_change_stats_and_affection()
    {
        NewGame(2);
        player_data.Instance.Iq = 10;
        for (int i = 0; i < 5 && Find("Canvas/actions/list/boy_event(Clone)") == null; i++)
            ClearAndPlayWeek();
        Run("click Canvas/actions/list/boy_event(Clone)");
        string panel = "Canvas/Panel_BoyEvent(Clone)";
        Run("wait 4");
        Assert.Equal("Leo asks for help with a puzzle.", Text(panel + "/Panel_chat(Clone)/Text"));
        Assert.Equal("Treat him to snacks", Text(panel + "/Option2/Option2"));
        // Option 2 costs 20: refused at 10, accepted at 30 leaving 10, with Memory up 1, boy 2 at
        // 20 and event 1 in HadEvents.
        player_data.Instance.Money = 10;
        Run("click " + panel + "/Option2");
        Assert.True(Logged("Tip: " + ReadXml.GetString("MoneyNotEnough")));
        player_data.Instance.Money = 30;
        float memory = player_data.Instance.Memory;
        Run("click " + panel + "/Option2");
        Assert.Equal(10, player_data.Instance.Money);
        Assert.Equal(memory + 1, player_data.Instance.Memory);
        Assert.Equal(20, Boy(2).loving);
        Assert.Contains(1, Boy(2).HadEvents);
        Run("wait 2");
        Assert.Null(Find(panel));
        Assert.Contains(Find("Canvas/emailbox").transform.Cast<Transform>(), t => t.GetComponent<Text>().text.StartsWith("Memory+1"));
    }

    [Fact]
    public void The_close_friends_event_comes_at_the_end_of_round_30_after_six_weeks_without_her()
    {
        NewGame(2);
        // From round 24, six played weeks end rounds 24 to 29 without the event; the seventh ends
        // round 30 and adds it.
        SetRound(24);
        for (int i = 0; i < 6; i++)
            ClearAndPlayWeek();
        Assert.DoesNotContain(DEF.CloseFriendEventId, action_manager.Instance.ComedyList);
        ClearAndPlayWeek();
        Assert.Contains(DEF.CloseFriendEventId, action_manager.Instance.ComedyList);
        // Playing the comedy sets CloseFriendSpecialEvent and leaves inviteId at 0; only the next
        // week gives invitation 2.
        Run("click Canvas/actions/list/comedy(Clone)");
        Run("wait 4");
        Assert.Equal("Let's never drift apart again.", Text(Chat + "/Text"));
        Assert.True(BoysManager.Instance.CloseFriendSpecialEvent);
        Assert.Equal(0, Boy(1).inviteId);
        ClearAndPlayWeek();
        Assert.Equal(2, Boy(1).inviteId);
    }
}
