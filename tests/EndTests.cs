using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The end of a life: the exam and its ending, the bad ending, the blind date and the next
/// generation, the family record, the career map and the player sheet.
/// </summary>
public class EndTests : GameTest
{
    const string Main = "Canvas/Panel_mainMenu(Clone)";
    const string End = Main + "/Panel_end_info(Clone)";
    const string Date = "Canvas/Panel_blinddate(Clone)";

    void NewGame(int sex = 1)
    {
        Run("call Canvas/gatemenu gatemenu.open_restart");
        Run("type Canvas/gatemenu/Panel_restart(Clone)/Panel/InputField/Text Smith");
        Run("call Canvas/gatemenu/Panel_restart(Clone) Panel_restart.restart");
        record_manager.InstanceManagerRecord.CurrentRecord.playerSex = sex;
        Run("call Canvas/Panel_newgame(Clone) panel_startgames.begin");
        Run("wait 0.3");
        player_data.Instance.Potentiality = 0;
        MessageCenter.sendMessage("refresh_ui_data");
        Run("wait 0.1");
    }

    string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The last round's plan button, which has become the exam.
    /// </summary>
    void TakeExam()
    {
        Run("type " + Main + "/CurrentRound/InputField 24");
        Run("click " + Main + "/CurrentRound");
        MessageCenter.sendMessage("refresh_ui_data");
        Run("click " + Main + "/plan_button");
        Run("wait 0.1");
    }

    void NoErrors()
    {
        Assert.DoesNotContain(Log, l => l.StartsWith("[Error] ") && !l.Contains("Steam"));
    }

    [Fact]
    public void The_exam_scores_the_capped_subjects_picks_university_and_ending_and_adds_the_family_bonus()
    {
        NewGame();
        player_data.Instance.math = 200;
        player_data.Instance.english = 100;
        player_data.Instance.chinese = 100;
        player_data.Instance.science = 400;
        player_data.Instance.Liberalarts = 100;
        player_data.Instance.Stamination = 40;
        player_data.Instance.ideal = 1;
        TakeExam();
        // 150 + 100 + 100 + (300 + 100) / 2 = 550, times 0.9 to 1.1.
        int score = PlayerPrefs.GetInt("gaokao_score");
        Assert.InRange(score, 495, 605);
        Assert.Equal("Exam score: " + score, Text(End + "/score"));
        int university = ReadXml.GetIDList("university").First(id => ReadXml.GetData("university", id).GetInt("score") <= score);
        Assert.Equal(ReadXml.GetData("university", university).GetString("name"), Text(End + "/university"));
        // The footballer qualifies with a higher id, but the nurse matches the career goal.
        Assert.Equal("Nurse", Text(End + "/job"));
        Assert.Equal(2, record_manager.InstanceManagerRecord.CurrentRecord.family_EQ_round);
        Assert.Equal(1, record_manager.InstanceManagerRecord.CurrentRecord.family_StaminationRound);
        Assert.Equal(JobShowType.Get, JobManager.Instance.JobDictionary[1].Single(j => j.id == 2).showType);
        NoErrors();
    }

    [Fact]
    public void Without_a_matching_goal_the_highest_qualifying_ending_wins()
    {
        NewGame();
        player_data.Instance.Stamination = 40;
        player_data.Instance.ideal = 2;
        TakeExam();
        Assert.Equal("Footballer", Text(End + "/job"));
    }

    [Fact]
    public void Shadow_at_100_gives_the_bad_ending_resets_the_record_and_goes_back_to_the_title()
    {
        NewGame();
        player_data.Instance.Shadow = 100;
        Run("click " + Main + "/plan_button");
        Run("wait 0.3");
        for (int i = 0; i < 6; i++)
            Run("click " + Main + "/Panel_plan(Clone)/info/Button_Arrange");
        Run("call " + Main + "/Panel_plan(Clone)/Panel/Button_start NextRound.buttonclick");
        record rec = record_manager.InstanceManagerRecord.CurrentRecord;
        Assert.Equal(2, rec.Generations);
        Assert.Equal(-1, rec.FamilyRecord[1].gaokaoScore);
        Assert.Equal(1, rec.round_current);
        Assert.Equal(0, rec.Shadow);
        Run("wait 10");
        Assert.Equal(ReadXml.GetString("End_Bad"), Text(Main + "/Panel_end_info_bad(Clone)/info/Text"));
        Run("click " + Main + "/Panel_end_info_bad(Clone)/Button");
        Run("wait 0.1");
        Assert.NotNull(Find("Canvas/gatemenu"));
        NoErrors();
    }

    /// <summary>
    /// Taps the blind date panel on to its next text.
    /// </summary>
    void Tap(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Run("wait 1.1");
            Run("click " + Date);
        }
    }

    /// <summary>
    /// From the exam's ending panel to the three partners of the blind date.
    /// </summary>
    Panel_blinddate OpenBlindDate()
    {
        TakeExam();
        Run("click " + End + "/Button");
        Run("wait 0.1");
        Tap(2);
        return Find(Date).GetComponent<Panel_blinddate>();
    }

    [Fact]
    public void The_blind_date_offers_three_partners_and_a_won_date_starts_the_next_generation()
    {
        NewGame();
        Panel_blinddate panel = OpenBlindDate();
        Transform choose = Find(Date + "/Panel_choose").transform;
        Assert.Equal(3, choose.childCount);
        Assert.Equal("1001", choose.GetChild(0).name);
        Assert.Equal("Success rate: 0%", Text(Date + "/Panel_choose/1001/winrate"));
        blinddate partner = panel.Blinddates[1];
        partner.base_winrate = 100;
        Run("click " + Date + "/Panel_choose/" + partner.id + "/Button");
        Run("wait 10.1");
        Assert.True(Find(Date + "/win").activeSelf);
        Tap(5);
        Run("click " + Date + "/Button");
        Run("click Canvas/Panel_Check(Clone)/Button1");
        Run("wait 0.5");
        record rec = record_manager.InstanceManagerRecord.CurrentRecord;
        Assert.Single(record_manager.InstanceManagerRecord.RecordsList);
        Assert.Equal(2, rec.Generations);
        Assert.Equal(LoverType.BlindDate, rec.FamilyRecord[1].loverType);
        Assert.Equal("Office clerk", rec.FamilyRecord[1].job);
        // The clerk's ending gives EQ +1 a round, the partner her own.
        Assert.Equal(1 + partner.EQ_round, rec.family_EQ_round);
        Assert.Equal(rec.family_EQ_round, rec.EQ_round);
        Assert.Equal(1, player_data.Instance.Round_current);
        Assert.NotNull(Find(Main));
        NoErrors();
    }

    [Fact]
    public void A_partner_at_0_percent_never_wins_and_the_family_goes_back_to_the_title()
    {
        NewGame();
        OpenBlindDate();
        Run("click " + Date + "/Panel_choose/1001/Button");
        Run("wait 10.1");
        Assert.True(Find(Date + "/lose").activeSelf);
        Assert.Equal(LoverType.Failed, record_manager.InstanceManagerRecord.CurrentRecord.FamilyRecord[1].loverType);
        Tap(5);
        Run("click " + Date + "/Button");
        Run("click Canvas/Panel_Check(Clone)/Button2");
        Run("wait 0.1");
        Assert.True(Find("Canvas/gatemenu/menu/startgame/RedPoint").activeSelf);
    }

    [Fact]
    public void Every_stranger_of_the_table_can_be_offered()
    {
        NewGame();
        Panel_blinddate panel = OpenBlindDate();
        var offered = new System.Collections.Generic.HashSet<int>();
        for (int i = 0; i < 40; i++)
        {
            panel.Blinddates = null;
            panel.create_blinddates();
            offered.UnionWith(panel.Blinddates.Skip(1).Select(b => b.id));
        }
        Assert.Equal(new[] { 2001, 2002, 2003, 2004 }, offered.OrderBy(id => id));
    }
}
