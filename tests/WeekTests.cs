/*
 * Plays the main screen week by week: loading, the stat labels, the planner, the turn of the week,
 * the guide, the favours and the last round. The helpers drive the planner: OpenPlanner clicks the
 * button, Arrange fills slots with the shown process, and NextWeek ends the week. Main, Dig,
 * PlayWeek, SetRound and ContinueSave come from GameTest. Actions counts the queued action objects
 * by name prefix, which tells which events a week has queued.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main screen and the week: loading, the stats, the planner, the turn of the week, the guide,
/// the favours and the last round.
/// </summary>
public class WeekTests : GameTest
{
    /// <summary>
    /// The planner and the favours panel are spawned under Main, so their paths are built on it.
    /// </summary>
    const string Plan = Main + "/Panel_plan(Clone)";
    const string Favours = Main + "/facereward/Panel_facereward(Clone)";

    /// <summary>
    /// A new save of a child of the given sex (1 son, 2 daughter), from the title screen through
    /// the loading scene into the main screen.
    /// </summary>
    void NewGame(int sex = 1)
    {
        StartSave(sex);
    }

    void OpenPlanner()
    {
        Run("click " + Main + "/plan_button");
        // The wait lets the planner finish opening before its children are used.
        Run("wait 0.3");
    }

    /// <summary>
    /// Plans the shown process into the next empty slot the given number of times.
    /// </summary>
    void Arrange(int times)
    {
        for (int i = 0; i < times; i++)
            Run("click " + Plan + "/info/Button_Arrange");
    }

    void NextWeek()
    {
        // The start button's handler is called directly rather than clicked.
        Run("call " + Plan + "/Panel/Button_start NextRound.buttonclick");
        Run("wait 0.2");
    }

    int Actions(string kind)
    {
        // The prefix match lets "comedy" count objects named "comedy(Clone)".
        return action_manager.Instance.ActionGameObjectsliList.Count(a => a.name.StartsWith(kind));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void New_game_loads_main_with_music_by_sex_and_plays_the_opening(int sex)
    {
        NewGame(sex);
        Assert.NotNull(Find(Main));
        // BGM is a private field, so it is read by reflection as an IDictionary whose keys are the
        // names of the loaded tracks.
        var played = (System.Collections.IDictionary)typeof(audio_manager).GetField("BGM", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(audio_manager.InstanceAudioManager);
        Assert.Contains(sex == 2 ? "bgm_age1_girl" : "bgm_age1", played.Keys.Cast<string>());
        Assert.NotNull(Find(Main + "/Panel_transition_openeye(Clone)"));
        // The opening is timed: after 7.5 s the transition's bg is clicked, and 12.5 s later the
        // birth transition must be present.
        Run("wait 7.5");
        Run("click " + Main + "/Panel_transition_yiyuanchusheng(Clone)/bg");
        Run("wait 12.5");
        Assert.NotNull(Find(Main + "/Panel_transition_birth(Clone)"));
        // Only errors that mention Steam are tolerated.
        Assert.DoesNotContain(Log, l => l.StartsWith("[Error] ") && !l.Contains("Steam"));
    }

    [Fact]
    public void Main_screen_shows_the_stats_and_follows_them_each_week()
    {
        NewGame();
        Assert.Equal("10/100", Text(Main + "/panel_potential/Text"));
        Assert.Equal("0 yrs", Text(Main + "/panel_age/Text"));
        Dig();
        // Starting the week at round 7 ends it at round 8, where the age label reads 5 yrs.
        SetRound(7);
        PlayWeek();
        Assert.Equal(8, player_data.Instance.Round_current);
        Assert.Equal("5 yrs", Text(Main + "/panel_age/Text"));
        // The wisdom and potential labels round their values up with CeilToInt.
        Assert.Equal(Mathf.CeilToInt(player_data.Instance.Wisdom).ToString(), Text(Main + "/panel_wisdom/Text"));
        Assert.Equal(Mathf.CeilToInt(player_data.Instance.Potentiality) + "/100", Text(Main + "/panel_potential/Text"));
        // The sliders move over time, so the wait lets them settle at 0.5.
        Run("wait 1.1");
        Assert.Equal(0.5f, Find(Main + "/panel_pressure/Slider").GetComponent<Slider>().value);
        Assert.Equal(0.5f, Find(Main + "/panel_parentdream/Slider").GetComponent<Slider>().value);
        PlayWeek();
        // The money panel only appears a week later, showing 10.
        Assert.True(Find(Main + "/panel_money").activeSelf);
        Assert.Equal("10", Text(Main + "/panel_money/Text"));
        Assert.Equal(player_data.Instance.Face.ToString(), Text(Main + "/panel_face/Text"));
    }

    [Fact]
    public void Planner_fills_six_slots_sorts_shows_details_and_starts_only_when_full()
    {
        NewGame();
        Dig();
        OpenPlanner();
        Assert.Equal("button_nextround_light", Find(Plan + "/Panel/Button_start").GetComponent<Image>().sprite.name);
        Run("click " + Plan + "/Sort");
        // Sorting by item 2 puts process 2 first, selects it and shows its details.
        Run("click " + Plan + "/Sort/List/Item_2");
        Assert.Equal("2", Find(Plan + "/Panel_plan_learn/Panel/list").transform.GetChild(0).name);
        Assert.Equal("Counting games", Text(Plan + "/info/name"));
        Assert.Equal("IQ +3", Text(Plan + "/info/desc"));
        Assert.True(Find(Plan + "/Panel_plan_learn/Panel/list/2/choose").activeSelf);
        Assert.False(Find(Plan + "/Panel_plan_learn/Panel/list/1/choose").activeSelf);
        // Five planned processes leave start disabled. After a planned item is clicked, two more
        // are added and start becomes enabled, with every slot holding process 2.
        Arrange(5);
        Assert.False(Find(Plan + "/Panel/Button_start").GetComponent<Button>().interactable);
        Run("click " + Plan + "/list_plan/Item_LifeProcess(Clone)/Bg");
        Arrange(2);
        Assert.True(Find(Plan + "/Panel/Button_start").GetComponent<Button>().interactable);
        Assert.All(lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses, id => Assert.Equal(2, id));
        NextWeek();
        // Starting the week advances the round and closes the planner.
        Assert.Equal(2, player_data.Instance.Round_current);
        Assert.Null(Find(Plan));
    }

    [Fact]
    public void A_second_planner_closed_leaves_the_first_to_start_the_week_and_close()
    {
        NewGame();
        Dig();
        OpenPlanner();
        // The second planner is addressed as "#2". Closing it must leave the first one able to
        // fill the plan and start the week.
        OpenPlanner();
        Run("click " + Plan + "#2/Button_close");
        Run("wait 0.1");
        Arrange(6);
        NextWeek();
        Assert.Equal(2, player_data.Instance.Round_current);
        Assert.Null(Find(Plan));
    }

    [Fact]
    public void The_plan_that_hopscotch_brings_shows_its_type()
    {
        NewGame();
        Dig();
        SetRound(5);
        PlayWeek();
        // Learning 6103 needs the wisdom set here. ClearActions removes pending actions, because
        // the planner does not open while one is queued.
        player_data.Instance.Wisdom = 8;
        LearnSkill(6103);
        ClearActions();
        OpenPlanner();
        Run("click " + Plan + "/Panel_plan_learn/Panel/list/603");
        Assert.Equal("Yard games", Text(Plan + "/info/name"));
        // Process 603 is shown with the type Learn.
        Assert.Equal("Learn", Text(Plan + "/info/type"));
    }

    [Fact]
    public void Next_week_carries_out_the_plan_queues_actions_and_waits_for_them()
    {
        NewGame();
        Dig();
        PlayWeek();
        // The first week gives IQ 12 and memory 6, reports "IQ:2" in the emailbox, and queues one
        // message.
        Assert.Equal(12, player_data.Instance.Iq);
        Assert.Equal(6, player_data.Instance.Memory);
        Assert.Contains(Find("Canvas/emailbox").transform.Cast<Transform>(), t => t.GetComponent<Text>().text == "IQ:2");
        Assert.Equal(1, Actions("message"));
        OpenPlanner();
        // While the message is pending, the planner does not open.
        Assert.Null(Find(Plan));
        // Clicking the message shows its popup, and after that the planner opens.
        Run("click Canvas/actions/list/message(Clone)");
        Assert.Contains("grandma", Text("Canvas/message_popup(Clone)/Text"));
        OpenPlanner();
        NextWeek();
        // The next week queues a comedy, records process 12, and counts one new amusement.
        Assert.Equal(3, player_data.Instance.Round_current);
        Assert.Equal(1, Actions("comedy"));
        Assert.Contains(12, record_manager.InstanceManagerRecord.CurrentRecord.LifeprocessList);
        Assert.Equal(1, lifeprocess_manager.InstanceLifeprocessManager.NewAmuse);
        Assert.Equal(3, player_data.Instance.Confidence);
        // The round is set back to 3 before the comedy plays, and the wait of 8 s lets it finish.
        SetRound(3);
        Run("click Canvas/actions/list/comedy(Clone)");
        Run("wait 8");
        PlayWeek();
        Assert.Equal(4, player_data.Instance.Round_current);
        // The week after queues an action named "1" and records 1 in FacefightList.
        Assert.Contains(action_manager.Instance.ActionGameObjectsliList, a => a.name == "1");
        Assert.Contains(1, action_manager.Instance.FacefightList);
    }

    [Fact]
    public void The_bars_shake_when_the_plan_moves_them_and_calm_when_the_effect_ends()
    {
        NewGame();
        Dig();
        SetRound(7);
        OpenPlanner();
        Run("click " + Plan + "/Panel_plan_learn/Panel/list/7");
        Arrange(6);
        NextWeek();
        // Process 7 in all six slots raises pressure to 62, and both bars show their shake effect.
        Assert.Equal(62, player_data.Instance.Pressure);
        Assert.True(Find(Main + "/panel_pressure/effect").activeSelf);
        Assert.True(Find(Main + "/panel_parentdream/effect").activeSelf);
        // After 1.2 s both effects are off again.
        Run("wait 1.2");
        Assert.False(Find(Main + "/panel_pressure/effect").activeSelf);
        Assert.False(Find(Main + "/panel_parentdream/effect").activeSelf);
    }

    [Fact]
    public void A_comedy_is_queued_once_while_the_record_has_seen_none()
    {
        NewGame();
        Dig();
        SetRound(2);
        PlayWeek();
        // The record has seen no comedy, so week_end queues one.
        Assert.Empty(record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts);
        comedy_manager.instanceManager.week_end();
        Assert.Equal(1, Actions("comedy"));
    }

    [Fact]
    public void The_week_is_saved_and_the_game_continues_after_a_restart()
    {
        NewGame();
        Run("wait 0.6");
        // Clicking the guide's step 0 adds task 1001, which must survive the reload.
        Run("click " + Main + "/guide_player(Clone)/0");
        Dig();
        PlayWeek();
        // The round, IQ, plan button and task must all come back from the save.
        ContinueSave();
        Assert.Equal(2, player_data.Instance.Round_current);
        Assert.Equal(12, player_data.Instance.Iq);
        Assert.True(Find(Main + "/plan_button").activeSelf);
        Assert.True(task_manager.InstancManager.TaskDictionary.ContainsKey(1001));
    }

    [Fact]
    public void A_save_continued_at_round_9_shows_the_shop_and_skills_without_the_pocket_money_again()
    {
        NewGame();
        Dig();
        SetRound(8);
        PlayWeek();
        // Money is read at round 9 so that the reload can be shown to grant no pocket money again.
        int money = player_data.Instance.Money;
        ContinueSave();
        Assert.True(Find(Main + "/button_shop").activeSelf);
        Assert.True(Find(Main + "/button_skill").activeSelf);
        Assert.Equal(money, player_data.Instance.Money);
    }

    [Fact]
    public void First_generation_guide_opens_its_steps_in_their_rounds_advances_on_click_and_ends()
    {
        NewGame();
        Run("wait 0.6");
        // The plan button stays hidden until Dig.
        Assert.False(Find(Main + "/plan_button").activeSelf);
        Run("click " + Main + "/guide_player(Clone)/0");
        Assert.True(task_manager.InstancManager.TaskDictionary.ContainsKey(1001));
        Run("wait 0.6");
        // The guide opens step 1 on its own after the wait.
        Assert.True(Find(Main + "/guide_player(Clone)/1").activeSelf);
        Dig();
        Assert.True(Find(Main + "/plan_button").activeSelf);
        Run("wait 0.6");
        OpenPlanner();
        // Opening the planner shows guide_anpai rather than guide_anpai_direct.
        Assert.Null(Find(Main + "/guide_anpai_direct(Clone)"));
        Assert.True(Find(Main + "/guide_anpai(Clone)/0").activeSelf);
        SetRound(7);
        PlayWeek();
        // The parent-dream guide opens at round 8 and closes when that panel is clicked.
        Assert.NotNull(Find(Main + "/guide_parentdream(Clone)"));
        Run("wait 0.6");
        Run("click " + Main + "/panel_parentdream");
        Run("wait 0.1");
        Assert.Null(Find(Main + "/guide_parentdream(Clone)"));
    }

    [Fact]
    public void Favours_spend_tries_for_rewards_and_are_refused_without_face_or_tries()
    {
        NewGame();
        Dig();
        SetRound(6);
        PlayWeek();
        // One try is available.
        Assert.True(Find(Main + "/facereward/face_reward").activeSelf);
        Assert.Equal(1, facereward_manager.InstanceFacerewardManager.RewardTimes);
        Run("call " + Main + "/facereward facereward_manager.open_panel");
        float wisdom = player_data.Instance.Wisdom;
        // item3 is refused with FaceReward_FaceNotEnough.
        Run("call " + Favours + "/main/item3 facereward.is_win");
        Assert.Contains(Log, l => l.Contains(ReadXml.GetString("FaceReward_FaceNotEnough")));
        // item1 pays 5 wisdom, uses the only try and hides its button.
        Run("call " + Favours + "/main/item1 facereward.is_win");
        Assert.Equal(wisdom + 5, player_data.Instance.Wisdom);
        Assert.Equal(0, facereward_manager.InstanceFacerewardManager.RewardTimes);
        Assert.False(Find(Favours + "/main/item1/Button").activeSelf);
        // Even with face 10, item2 is refused for lack of tries and wisdom does not change.
        player_data.Instance.Face = 10;
        Run("call " + Favours + "/main/item2 facereward.is_win");
        Assert.Contains(Log, l => l.Contains(ReadXml.GetString("FaceReward_TimesNotEnough")));
        Assert.Equal(wisdom + 5, player_data.Instance.Wisdom);
    }

    [Fact]
    public void The_last_round_turns_the_plan_button_into_the_exam()
    {
        NewGame();
        Dig();
        // Playing round 47 relabels the plan button with GoGaokao.
        SetRound(47);
        PlayWeek();
        Assert.Equal(ReadXml.GetString("GoGaokao"), Text(Main + "/plan_button/Text"));
    }

    [Fact]
    public void The_age_tip_shows_the_months()
    {
        NewGame();
        SetRound(5);
        // OnPointerEnter is called with a null event to show the tip. At round 5 the tip ends in
        // "3 months".
        Find(Main + "/panel_age/Text").GetComponent<Panel_age_bg_text>().OnPointerEnter(null);
        Assert.EndsWith("3 months", Text("Canvas/tips/Panel_tips(Clone)/Text_Detail"));
    }
}
