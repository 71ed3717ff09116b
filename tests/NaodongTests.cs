/*
 * Covers the brain map of ideas on top of a saved game. Each test starts a save, opens the map
 * through the stage player, gives single nodes table rows and opens them, and digs them by
 * clicking. It then checks node states, player stats and potential, the message feed and the saved
 * map files. Map_signature lets a map be compared before and after a save is reloaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The brain map: opening it, digging, the magic ideas, the next level and the saved maps. The
/// first map (Resources/UI/naodong/naodong_list) opens n0..n7 at the start; n8 is in reach of n7,
/// n9 only of n8, n10 of none.
/// </summary>
public class NaodongTests : GameTest
{
    const string Map = "Canvas/map/naodong_list(Clone)";

    void OpenMap()
    {
        Run("click " + Main + "/bg/stage/player");
        Run("wait 0.5");
    }

    naodong Node(int i)
    {
        return Find(Map + "/n" + i).GetComponent<naodong>();
    }

    naodong[] Nodes()
    {
        // GetComponentsInChildren lists the nodes in hierarchy order with n0 first, which the
        // Take(8) and Skip(8) checks depend on.
        return map_init.Instantce.currentNaodongListGameObject.GetComponentsInChildren<naodong>();
    }

    /// <summary>
    /// Gives node i the data of a row of the naodong table and opens it.
    /// </summary>
    void SetNode(int i, int row)
    {
        Run("call " + Map + "/n" + i + " naodong.data_assigh " + row);
        Run("call " + Map + "/n" + i + " naodong.state_change Unlock");
        Run("wait 0.4");
    }

    void Dig(int i, float wait = 0.5f)
    {
        Run("click " + Map + "/n" + i);
        // The wait is formatted with the invariant culture, so the script text keeps a decimal
        // point under any locale.
        Run("wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    string Map_signature()
    {
        // Joins the type, value and magic kind of every node in order, so equal signatures mean
        // the same rows in the same places.
        return string.Join(" ", Nodes().Select(n => n.valueType + ":" + n.value + ":" + n.magic_type));
    }

    bool Emailed(string text)
    {
        return Find("Canvas/emailbox").GetComponentsInChildren<Text>().Any(t => t.text.StartsWith(text));
    }

    [Fact]
    public void The_map_shows_the_level_nodes_and_the_saved_map_comes_back()
    {
        StartSave();
        OpenMap();
        naodong[] nodes = Nodes();
        Assert.Equal(11, nodes.Length);
        // Level 1 draws only rows of the IQ and Willpower kinds.
        var level1 = new[] { NaodongValueType.IQ, NaodongValueType.RoundIQ, NaodongValueType.Stamination, NaodongValueType.RoundStamination };
        Assert.All(nodes, n => Assert.Contains(n.valueType, level1));
        Assert.All(nodes.Take(8), n => Assert.Equal(naodong.State.Unlock, n.cur_state));
        Assert.All(nodes.Skip(8), n => Assert.Equal(naodong.State.Locked, n.cur_state));
        Assert.Equal("Idea level 1: no bonus yet", Find("Canvas/map/bg/Text").GetComponent<Text>().text);
        string map = Map_signature();

        ContinueSave();
        OpenMap();
        Assert.Equal(map, Map_signature());
    }

    [Fact]
    public void Digging_spends_potential_grants_the_stat_and_opens_only_the_nodes_in_reach()
    {
        StartSave();
        OpenMap();
        // Row 1 on n7 is dug without a wait. The dig leaves 8 potential and 3 IQ and shows a
        // floating "+3" over the map.
        SetNode(7, 1);
        Run("click " + Map + "/n7");
        Assert.Equal(8, player_data.Instance.Potentiality);
        Assert.Equal(3, player_data.Instance.Iq);
        Assert.Equal("+3", Find(Map + "/numbers_show_naodong(Clone)").GetComponent<Text>().text);
        Run("wait 0.5");
        Assert.Equal(naodong.State.Done, Node(7).cur_state);
        // Only n8 is in reach of n7, so n9 and n10 stay locked.
        Assert.Equal(naodong.State.Unlock, Node(8).cur_state);
        Assert.Equal(naodong.State.Locked, Node(9).cur_state);
        Assert.Equal(naodong.State.Locked, Node(10).cur_state);
        Assert.True(Find(Main + "/plan_button").activeSelf);

        // With 1 potential left, the dig of n0 fails. The unchanged state and potential and the
        // logged tip show that nothing was spent.
        player_data.Instance.Potentiality = 1;
        Dig(0);
        Assert.Equal(naodong.State.Unlock, Node(0).cur_state);
        Assert.Equal(1, player_data.Instance.Potentiality);
        Assert.Contains("Tip: Not enough potential to open this idea.", Log);

        Dig(9);
        Assert.Equal(naodong.State.Locked, Node(9).cur_state);
        Assert.True(Emailed("This idea is still locked."));
    }

    [Fact]
    public void A_bursting_idea_digs_its_neighbours_in_reach_for_free()
    {
        StartSave();
        OpenMap();
        SetNode(5, 10);
        Dig(5, 1.2f);
        // Only the burst node's own dig costs potential. n1, n4 and n6, which are in reach of n5,
        // become Done for free, while the other open nodes stay open.
        Assert.Equal(5, player_data.Instance.Potentiality);
        foreach (int i in new[] { 1, 4, 6 })
            Assert.Equal(naodong.State.Done, Node(i).cur_state);
        foreach (int i in new[] { 0, 2, 3, 7 })
            Assert.Equal(naodong.State.Unlock, Node(i).cur_state);
        Assert.True(Emailed("An idea burst open"));
    }

    [Fact]
    public void An_inspiring_idea_adds_a_tenth_to_half_of_the_round_potential()
    {
        StartSave();
        OpenMap();
        SetNode(0, 11);
        Dig(0);
        // Whatever the dig leaves above 6 is the inspiration gain. It must lie in 1..5 and match
        // the number in the message.
        int gain = Mathf.RoundToInt(player_data.Instance.Potentiality) - 6;
        Assert.InRange(gain, 1, 5);
        Assert.True(Emailed("Sudden inspiration! Potential +" + gain));
        Assert.Equal(1, record_manager.InstanceManagerRecord.CurrentRecord.EQ_round);
    }

    [Fact]
    public void An_echo_idea_digs_the_open_ideas_of_its_target_kind()
    {
        StartSave();
        OpenMap();
        SetNode(0, 20);
        // The target kind is read from the node's own magic type minus 2. The dictionary gives a
        // table row of that kind, so the test works whichever kind the row draws.
        var target = (NaodongType)(Node(0).magic_type - 2);
        int row = new Dictionary<NaodongType, int>
        {
            { NaodongType.IQ, 1 }, { NaodongType.EQ, 7 }, { NaodongType.Imagination, 8 }, { NaodongType.Memory, 9 }, { NaodongType.Willpower, 3 }
        }[target];
        SetNode(2, row);
        SetNode(6, row);
        // n3 gets row 6 and is open but is not dug by the echo. n9 gets the target row but is left
        // locked and is not dug either.
        SetNode(3, 6);
        Run("call " + Map + "/n9 naodong.data_assigh " + row);
        Dig(0, 1f);
        Assert.Equal(5, player_data.Instance.Potentiality);
        Assert.Equal(naodong.State.Done, Node(2).cur_state);
        Assert.Equal(naodong.State.Done, Node(6).cur_state);
        Assert.Equal(naodong.State.Unlock, Node(3).cur_state);
        Assert.Equal(naodong.State.Locked, Node(9).cur_state);
        Assert.True(Emailed("Similar ideas light up together!"));
    }

    [Fact]
    public void An_insight_opens_every_locked_idea()
    {
        StartSave();
        OpenMap();
        SetNode(0, 12);
        Dig(0);
        Assert.All(Nodes().Skip(1), n => Assert.Equal(naodong.State.Unlock, n.cur_state));
        Assert.True(Emailed("Insight!"));
    }

    [Fact]
    public void A_surprise_idea_turns_into_a_gift_row_and_grants_it_too()
    {
        StartSave();
        OpenMap();
        SetNode(0, 14);
        Dig(0);
        naodong node = Node(0);
        var gifts = Enumerable.Range(101, 10).Select(id => ReadXml.GetData("naodong", id))
            .Select(d => ((NaodongValueType)d.GetInt("add_type"), d.GetInt("add_value")));
        // The node now carries the kind and value of one of the gift rows 101 to 110.
        Assert.Contains((node.valueType, node.value), gifts);
        player_data p = player_data.Instance;
        record r = record_manager.InstanceManagerRecord.CurrentRecord;
        // Summing every stat and round stat catches the gift whichever kind it is. The total must
        // be the gift's value plus one.
        float gained = p.Wisdom + p.Iq + p.Eq + p.Imagination + p.Memory + p.Stamination + r.IQ_round + r.EQ_round + r.MemoryRound;
        Assert.Equal(1 + node.value, gained);
        Assert.True(Emailed("A surprise idea appeared!"));
    }

    [Fact]
    public void A_fearful_child_wins_two_potential_back_on_an_iq_idea_only()
    {
        StartSave();
        OpenMap();
        player_data.Instance.CurrentMood = player_data.mood.fear;
        SetNode(0, 1);
        SetNode(3, 3);
        Dig(0);
        // Under fear, the dig of IQ row 1 leaves 10 potential, against the 8 seen without fear.
        // The dig of Willpower row 3 gets nothing back and goes from 10 to 8.
        Assert.Equal(10, player_data.Instance.Potentiality);
        Dig(3);
        Assert.Equal(8, player_data.Instance.Potentiality);
    }

    [Fact]
    public void The_door_of_a_map_raises_the_level_and_the_maps_are_saved_by_save_name()
    {
        StartSave();
        SetRound(2);
        OpenMap();
        GameObject first = map_init.Instantce.currentNaodongListGameObject;
        naodong gate = Nodes().Single(n => n.is_gate_naodong);
        // The single gate node is opened by hand and then dug by the index parsed from its "n<i>"
        // name.
        Run("call " + Map + "/" + gate.name + " naodong.state_change Unlock");
        Run("wait 0.4");
        float before = player_data.Instance.Potentiality;
        Dig(int.Parse(gate.name.Substring(1)));
        Assert.Equal(2, player_data.Instance.naodong_level);
        // The door costs 5 and pays 50, so 10 before would leave 55.
        Assert.Equal(before - 5 + 50, player_data.Instance.Potentiality);
        Assert.Equal("Idea level 2: stat gains +3%", Find("Canvas/map/bg/Text").GetComponent<Text>().text);
        // Unity's overloaded == reports a destroyed object as null, so this shows the level 1 map
        // object was destroyed when level 2 came in.
        Assert.True(first == null);

        // The file maps a save name to each level and that level's list of ints, and both levels
        // are stored under the save's name.
        var maps = (Dictionary<string, Dictionary<int, List<int>>>)IOHelper.GetData(
            Application.persistentDataPath + DEF.PATH_SAVE_NAODONG_MAP, typeof(Dictionary<string, Dictionary<int, List<int>>>));
        Assert.Contains(127, maps["Smith"][1]);
        Assert.Equal(Nodes().Length, maps["Smith"][2].Count);
    }

    [Fact]
    public void Each_map_of_the_list_can_come_at_a_later_level()
    {
        StartSave();
        OpenMap();
        // The seed makes the ten level changes repeatable, and across them all three maps of the
        // list appear.
        UnityEngine.Random.InitState(1);
        var maps = new HashSet<string>();
        for (int i = 0; i < 10; i++)
        {
            Run("call Canvas/map map_init.next_naodong_level");
            maps.Add(map_init.Instantce.currentNaodongListGameObject.name);
        }
        Assert.Equal(3, maps.Count);
    }

    [Theory]
    [InlineData("/Save/NaodongData.sav")]
    [InlineData("/Save/ListType.sav")]
    public void An_unreadable_map_file_is_reported_and_kept_when_the_maps_are_saved_anew(string file)
    {
        StartSave();
        OpenMap();
        string path = Application.persistentDataPath + file;
        string half = File.ReadAllText(path).Substring(0, 20);
        File.WriteAllText(path, half);
        ContinueSave();
        OpenMap();
        // Loading again moves the damaged text to a .bak copy and reports it once. No other error
        // is raised besides the SteamAPI_Init ones.
        Assert.Equal(half, File.ReadAllText(path + ".bak"));
        Assert.Single(Log, l => l.StartsWith("[Error] Unreadable ") && l.Contains(file));
        Assert.Single(Log, l => l.StartsWith("[Error] ") && !l.Contains("SteamAPI_Init"));
    }

    [Fact]
    public void Each_week_turn_brings_a_new_undug_map_of_the_next_level_with_a_door()
    {
        StartSave();
        OpenMap();
        Dig(7);
        Assert.Equal(naodong.State.Done, Node(7).cur_state);
        Run("click Canvas/map/Button");
        Dig();
        PlayWeek();
        OpenMap();
        Assert.Equal("Idea level 2: stat gains +3%", Find("Canvas/map/bg/Text").GetComponent<Text>().text);
        // After the week turn the level is 2, no node has been dug and exactly one node is a door.
        // The new map then comes back unchanged after a reload.
        Assert.DoesNotContain(Nodes(), n => n.cur_state == naodong.State.Done);
        Assert.Single(Nodes(), n => n.is_gate_naodong);
        string map = Map_signature();

        ContinueSave();
        OpenMap();
        Assert.Equal(map, Map_signature());
    }
}
