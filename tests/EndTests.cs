/*
 * Plays saves through to their end. TakeExam jumps to the last round so the plan button runs the
 * exam, and the ending panel leads through OpenBlindDate and Tap into the blind date, which starts
 * the next generation or returns to the title. Other tests end a life early to fill the family
 * record, then read it back in the player sheet, the family record panel and the career map.
 * CurrentRecord carries across generations, so tests set its playerSex between steps to choose the
 * next child.
 */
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
    const string End = Main + "/Panel_end_info(Clone)";
    const string Date = "Canvas/Panel_blinddate(Clone)";

    void NewGame(int sex = 1)
    {
        StartSave(sex);
        Dig();
    }

    /// <summary>
    /// The last round's plan button, which has become the exam.
    /// </summary>
    void TakeExam()
    {
        // The refresh is sent before the click so the plan button is redrawn as the exam. A second
        // call opens a second ending panel, which the retake test reads through End + "#2".
        SetRound(player_data.end_round);
        MessageCenter.sendMessage("refresh_ui_data");
        Run("click " + Main + "/plan_button");
        Run("wait 0.1");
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
        // 495 and 605 are 550 times 0.9 and times 1.1.
        Assert.InRange(score, 495, 605);
        Assert.Equal("Exam score: " + score, Text(End + "/score"));
        // The expected university is the first id, in GetIDList order, whose required score does
        // not exceed the player's.
        int university = ReadXml.GetIDList("university").First(id => ReadXml.GetData("university", id).GetInt("score") <= score);
        Assert.Equal(ReadXml.GetData("university", university).GetString("name"), Text(End + "/university"));
        // The footballer qualifies with a higher id, but the nurse matches the career goal.
        Assert.Equal("Nurse", Text(End + "/job"));
        // The ending adds EQ 2 and stamination 1 a round to the family, and job 2 of group 1
        // becomes Get.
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
    public void An_exam_taken_again_reads_the_career_goal_anew()
    {
        NewGame();
        player_data.Instance.math = player_data.Instance.english = player_data.Instance.chinese = 150;
        player_data.Instance.Stamination = 40;
        player_data.Instance.ideal = 1;
        TakeExam();
        Assert.Equal("Nurse", Text(End + "/job"));
        // Only ideal changes between the two exams, so the job must follow the goal as read at
        // each exam.
        player_data.Instance.ideal = 2;
        TakeExam();
        Assert.Equal("Footballer", Text(End + "#2/job"));
    }

    [Fact]
    public void Shadow_at_100_gives_the_bad_ending_resets_the_record_and_goes_back_to_the_title()
    {
        NewGame();
        // Shadow 100 ends the life during the played week: the record moves to generation 2,
        // FamilyRecord[1] stores -1 as its score, and round and Shadow reset, all before the wait
        // shows the text.
        player_data.Instance.Shadow = 100;
        PlayWeek();
        record rec = record_manager.InstanceManagerRecord.CurrentRecord;
        Assert.Equal(2, rec.Generations);
        Assert.Equal(-1, rec.FamilyRecord[1].gaokaoScore);
        Assert.Equal(1, rec.round_current);
        Assert.Equal(0, rec.Shadow);
        Run("wait 10");
        Assert.Equal("Your child packed a bag and left home. The house is quiet now.", Text(Main + "/Panel_end_info_bad(Clone)/info/Text"));
        // The next child is a daughter: the title reads nothing of her record.
        rec.playerSex = 2;
        Run("click " + Main + "/Panel_end_info_bad(Clone)/Button");
        Run("wait 0.1");
        Assert.NotNull(Find("Canvas/gatemenu"));
        Assert.Null(Find("Canvas/gatemenu/Panel_mainMenu(Clone)"));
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
        // 1001 is listed first at 0%; forcing Blinddates[1] to 100 makes the date a sure win, and
        // 10.1 seconds lets it play out.
        Assert.Equal("1001", choose.GetChild(0).name);
        Assert.Equal("Success rate: 0%", Text(Date + "/Panel_choose/1001/winrate"));
        blinddate partner = panel.Blinddates[1];
        partner.base_winrate = 100;
        Run("click " + Date + "/Panel_choose/" + partner.id + "/Button");
        Run("wait 10.1");
        Assert.True(Find(Date + "/win").activeSelf);
        // The panel's Button and the check panel's Button1 then begin the next generation in the
        // same record, so RecordsList still holds one entry.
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
    public void A_daughter_after_a_son_of_a_family_that_had_a_daughter_meets_her_boys()
    {
        // A daughter ends badly with the next child set to a son; each call runs the named method,
        // so restarting, picking the record and beginning take three commands. The son wins a date
        // with the next child set back to a daughter, whose first week must find BoysDictionary
        // set.
        NewGame(2);
        player_data.Instance.Shadow = 100;
        PlayWeek();
        Run("wait 10");
        record_manager.InstanceManagerRecord.CurrentRecord.playerSex = 1;
        Run("click " + Main + "/Panel_end_info_bad(Clone)/Button");
        Run("wait 0.1");
        Run("call Canvas/gatemenu gatemenu.open_restart");
        Run("click Canvas/gatemenu/Panel_RecordList(Clone)/Bg/List/Item_RecordList(Clone)");
        Run("call Canvas/gatemenu/Panel_newgame(Clone) panel_startgames.begin");
        Run("wait 0.3");
        PlayWeek();
        Panel_blinddate panel = OpenBlindDate();
        panel.Blinddates[1].base_winrate = 100;
        Run("click " + Date + "/Panel_choose/" + panel.Blinddates[1].id + "/Button");
        Run("wait 10.1");
        Tap(5);
        record_manager.InstanceManagerRecord.CurrentRecord.playerSex = 2;
        Run("click " + Date + "/Button");
        Run("click Canvas/Panel_Check(Clone)/Button1");
        Run("wait 0.5");
        PlayWeek();
        Assert.NotNull(BoysManager.Instance.BoysDictionary);
        NoErrors();
    }

    [Fact]
    public void A_partner_at_0_percent_never_wins_and_the_family_goes_back_to_the_title()
    {
        NewGame();
        OpenBlindDate();
        Run("click " + Date + "/Panel_choose/1001/Button");
        Run("wait 10.1");
        // At 0% the date is lost and Failed is stored before the taps; Button2 returns to the
        // title, where the red point shows.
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
        // Each pass clears Blinddates and draws a new set; Skip(1) leaves the first entry out, and
        // over 40 passes the rest must cover all four ids.
        for (int i = 0; i < 40; i++)
        {
            panel.Blinddates = null;
            panel.create_blinddates();
            offered.UnionWith(panel.Blinddates.Skip(1).Select(b => b.id));
        }
        Assert.Equal(new[] { 2001, 2002, 2003, 2004 }, offered.OrderBy(id => id));
    }

    const string Sheet = Main + "/panel_age/Panel_player_info(Clone)";

    void OpenSheet()
    {
        Run("click " + Main + "/panel_age/personal_info_button");
        Run("wait 0.5");
    }

    [Fact]
    public void The_family_record_lists_each_generation_newest_first_and_rows_expand()
    {
        NewGame();
        // Two bad endings in a row make the player generation 3, so the record lists generations 2
        // and 1, newest first.
        Run("call Canvas/ending_manager ending_manager.make_badend");
        Run("call Canvas/ending_manager ending_manager.make_badend");
        Run("wait 0.1");
        Assert.Equal(3, player_data.Instance.Generations);
        OpenSheet();
        Run("click " + Sheet + "/Button_FamilyRecord");
        Transform rows = Find("Canvas/Panel_FamilyRecord(Clone)/Image_Bg/Scroll View/Viewport/Content").transform;
        Assert.Equal(new[] { "Generation 2", "Generation 1" },
            rows.Cast<Transform>().Select(r => r.Find("ItemBg1/Generation").GetComponent<Text>().text));
        Transform row = rows.GetChild(0);
        Assert.Equal(ReadXml.GetString("FamilyRecord_LeaveHome"), row.Find("ItemBg2/Lists/1/Item_FamilyRecordTip(Clone)/Text").GetComponent<Text>().text);
        // After the click and 0.6 seconds the row must grow by ItemBg2's height plus 12: a
        // 100-high row with a 200-high ItemBg2 ends at 312.
        float height = row.GetComponent<RectTransform>().sizeDelta.y;
        EngineLoop.Click(row.gameObject);
        Run("wait 0.6");
        Assert.True(row.Find("ItemBg2").gameObject.activeSelf);
        Assert.Equal(height + row.Find("ItemBg2").GetComponent<RectTransform>().sizeDelta.y + 12, row.GetComponent<RectTransform>().sizeDelta.y);
        NoErrors();
    }

    [Fact]
    public void The_career_map_shows_jobs_reached_open_and_locked()
    {
        NewGame(2);
        // Full marks in three subjects, 300 in science and arts and Iq 50 give the doctor ending;
        // Restart returns to the title, where the career map opens.
        player_data.Instance.math = player_data.Instance.english = player_data.Instance.chinese = 150;
        player_data.Instance.science = player_data.Instance.Liberalarts = 300;
        player_data.Instance.Iq = 50;
        player_data.Instance.ideal = 1;
        TakeExam();
        Assert.Equal("Doctor", Text(End + "/job"));
        Restart();
        Run("click Canvas/gatemenu/menu/JobMap");
        Transform lists = Find("Canvas/gatemenu/Panel_JobMap(Clone)/Bg/Scroll View/Viewport/Content").transform;
        // In Medicine only the reached job has LightBg on, and the first Sport job shows "? ? ?"
        // in place of its name.
        Assert.Equal(new[] { "Any work", "Medicine", "Art", "Sport" }, lists.Cast<Transform>().Select(l => l.Find("JobName").GetComponent<Text>().text));
        Transform medicine = lists.GetChild(1).Find("Grid");
        Assert.Equal(new[] { "Nurse", "Doctor" }, medicine.Cast<Transform>().Select(j => j.Find("Name").GetComponent<Text>().text));
        Assert.False(medicine.GetChild(0).Find("LightBg").gameObject.activeSelf);
        Assert.True(medicine.GetChild(1).Find("LightBg").gameObject.activeSelf);
        Assert.Equal("? ? ?", lists.GetChild(3).Find("Grid").GetChild(0).Find("Name").GetComponent<Text>().text);
    }

    [Fact]
    public void The_career_goal_picked_in_the_week_before_the_exam_leads_the_ending()
    {
        NewGame();
        // From round 43, one played week brings the career action; picking entry 3 sets ideal to
        // 3, and with stamina 40 the exam then gives the footballer.
        SetRound(43);
        PlayWeek();
        Run("click Canvas/actions/list/career(Clone)");
        Assert.Equal("Champion", Text("Canvas/Panel_career(Clone)/mask/rect/list/3/Text"));
        Run("click Canvas/Panel_career(Clone)/mask/rect/list/3");
        Assert.Equal(3, player_data.Instance.ideal);
        Assert.Contains(Find("Canvas/emailbox").transform.Cast<Transform>(), t => t.GetComponent<Text>().text == "Dream job: Champion");
        player_data.Instance.Stamination = 40;
        TakeExam();
        Assert.Equal("Footballer", Text(End + "/job"));
    }

    [Fact]
    public void The_player_sheet_shows_child_parents_friends_and_pages_the_suggestions()
    {
        NewGame();
        // The trait added before the bad ending is read back on the sheet as the parent's trait.
        player_data.Instance.status.Add(2);
        Run("call Canvas/ending_manager ending_manager.make_badend");
        Run("wait 0.1");
        player_data.Instance.math = 90;
        player_data.Instance.english = 30;
        player_data.Instance.chinese = 60;
        skill_manager.InstanceManager.LearnedDictionary.Add(8030001, null);
        OpenSheet();
        Assert.Equal("Smith family, generation 2", Text(Sheet + "/family_name"));
        Assert.Equal("Dad：Smith", Text(Sheet + "/parent/name"));
        Assert.Equal("Job: Office clerk   Pocket money: 10", Text(Sheet + "/parent/job"));
        Assert.Equal("Traits: Cheerful ", Text(Sheet + "/parent/status"));
        int best = player_data.Instance.FriendlistDictionary.OrderByDescending(f => f.Value).First().Key;
        Assert.Equal(ReadXml.GetData("friend", best).GetString("name"), Text(Sheet + "/friend/1"));
        // Suggestions page one at a time: next goes from Math to English and wraps from 2/2 to
        // 1/2, and back from 1/2 wraps to 2/2.
        Assert.Equal("1/2", Text(Sheet + "/develop/Text"));
        Assert.StartsWith("Math", Text(Sheet + "/develop/desc"));
        Run("click " + Sheet + "/develop/next");
        Assert.StartsWith("English", Text(Sheet + "/develop/desc"));
        Run("click " + Sheet + "/develop/next");
        Assert.Equal("1/2", Text(Sheet + "/develop/Text"));
        Run("click " + Sheet + "/develop/back");
        Assert.Equal("2/2", Text(Sheet + "/develop/Text"));
        Run("click " + Sheet + "/Button_FamilyRecord");
        Assert.NotNull(Find("Canvas/Panel_FamilyRecord(Clone)"));
        NoErrors();
    }

    [Fact]
    public void Closing_the_first_of_two_sheets_closes_that_one()
    {
        NewGame();
        OpenSheet();
        GameObject first = Find(Sheet);
        OpenSheet();
        // The close path reaches the first sheet, so only that one must go while the second stays.
        Run("click " + Sheet + "/close");
        Run("wait 0.1");
        // Unity's overloaded == makes a destroyed object equal null; a check that sees it only as
        // a plain object would not.
        Assert.True(first == null);
        Assert.NotNull(Find(Sheet));
    }
}
