/*
 * Drives the main screen's side panels with scripted commands and checks both game state and the
 * UI tree. Each test starts a game, opens a panel through UIManager.pushPanel, and invokes
 * handlers by their hierarchy path. It waits wherever the game delays or animates a result, then
 * asserts on the singleton managers' collections and on the names and texts of spawned children.
 * Row paths are built on the Skills and Tasks roots, and most tests end with NoErrors as a final
 * check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main screen's side panels: skills and their tree, tasks, tricks and the collection book,
/// the mailbox and the activities.
/// </summary>
public class SidePanelTests : SidePanelTest
{
    /// <summary>
    /// Panels opened by pushPanel are instantiated prefabs, so Unity gives them the "(Clone)"
    /// suffix that every path here relies on.
    /// </summary>
    const string Skills = "Canvas/Panel_skill(Clone)";
    const string Tasks = "Canvas/Panel_task(Clone)";

    [Fact]
    public void The_second_week_opens_a_skill_learned_for_wisdom_that_pays_reward_trick_mail_and_the_next_skill()
    {
        // These three steps bring the save to round 2, as the first assert checks, where the first
        // skill becomes learnable.
        StartSave();
        Dig();
        PlayWeek();
        Assert.Equal(2, Rec.round_current);
        Assert.True(Active("Canvas/Panel_mainplay/Toggle_learn/cue"));
        // Iq is read before learning so that the gain of 3 is checked against the starting value.
        float iq = Rec.Iq;
        Run("call Canvas UIManager.pushPanel skill");
        string row = Skills + "/mask/learn/LearnItems/6101";
        // The row's button shows a cost of 5, and both wisdom values below are chosen around it: 3
        // is short of it, and 12 leaves 7.
        Assert.Equal("5", Text(row + "/Button/Text"));

        // With wisdom below the cost, the click must change nothing and must feed
        // Skill_WisdomNotEnough instead.
        Rec.Wisdom = 3;
        Run("call " + row + " skill.use_button");
        Assert.Equal(3, Rec.Wisdom);
        Assert.True(Fed("Skill_WisdomNotEnough"));

        Rec.Wisdom = 12;
        Run("call " + row + " skill.use_button");
        // The wait lets the learning finish, because its rewards are only paid afterwards.
        Run("wait 1.5");
        // The wisdom left is 12 minus the cost of 5, which gives 7.
        Assert.Equal(7, Rec.Wisdom);
        Assert.Equal(iq + 3, Rec.Iq);
        Assert.Equal(2, Rec.math);
        // Learning pays out through several managers at once: the learned dictionary, process 602
        // in the record, trick 6201 with its cue, and mail 60011 on top of the mail stack.
        Assert.Contains(6101, skill_manager.InstanceManager.LearnedDictionary.Keys);
        Assert.Contains(602, Rec.LifeprocessList);
        Assert.Contains(6201, trick_manager.InstanceManager.LearnedTricks.Keys);
        Assert.True(Active("Canvas/trick/cue"));
        Assert.Equal(60011, mail_manager.InstanceManager.MailstackMails.Peek().id);
        // The learned row is removed from the list.
        Assert.Null(Find(row));

        // Closing and reopening the panel rebuilds the list, which then holds only 6102, the skill
        // this learning unlocked.
        Run("call " + Skills + " Panel_skill.OnclosePanel");
        Run("call Canvas UIManager.pushPanel skill");
        Assert.Equal(new[] { "6102" }, Children(Skills + "/mask/learn/LearnItems"));
        NoErrors();
    }

    [Fact]
    public void A_second_click_while_the_skill_is_being_learned_spends_no_more_wisdom()
    {
        StartSave();
        Dig();
        PlayWeek();
        Run("call Canvas UIManager.pushPanel skill");
        string row = Skills + "/mask/learn/LearnItems/6101";
        Rec.Wisdom = 12;
        Run("call " + row + " skill.use_button");
        // The second click comes 0.5 s in, before the first one has finished, so it lands while
        // the skill is still being learned.
        Run("wait 0.5");
        Run("call " + row + " skill.use_button");
        Run("wait 1.5");
        // 12 minus 5 is 7, so the cost was taken only once.
        Assert.Equal(7, Rec.Wisdom);
    }

    [Fact]
    public void Skill_tree_shows_the_share_learned_per_type_for_the_childs_sex()
    {
        // The setup delegate fills the record before the game starts: the boy's start skill and
        // 6101 are learned, and 6102 is only unlocked.
        StartGame(() => { Rec.LearnedskillList.Add(DEF.BoyStartSkill); Rec.LearnedskillList.Add(6101); Rec.UnlockskillList.Add(6102); });
        Run("call Canvas UIManager.pushPanel skill");
        Run("click " + Skills + "/mask/Button_skilltree/Button_skill");
        string tree = "Canvas/chat/Panel_skilltree(Clone)/Panel";
        // The grid has rows only for types 0 and 1, so type 2 is later opened by calling show_info
        // directly.
        Assert.Equal(new[] { "0", "1" }, Children(tree + "/mask/list/grid"));
        Assert.Equal(0.25f, Find(tree + "/mask/list/grid/0/Slider").GetComponent<UnityEngine.UI.Slider>().value);
        // Each slider shows the share learned. Type 1 lists three skills with one learned, which
        // gives 1/3.
        Assert.Equal(1 / 3f, Find(tree + "/mask/list/grid/1/Slider").GetComponent<UnityEngine.UI.Slider>().value);

        Run("click " + tree + "/mask/list/grid/1");
        // The short wait lets the info list fill before it is read.
        Run("wait 0.1");
        Assert.Equal("Numbers", Text(tree + "/info/tyep"));
        // A skill that is learned or unlocked shows its name, while one that is not yet open shows
        // "???".
        Assert.Equal(new[] { "Counting beads", "Times tables", "???" }, Find(tree + "/info/mask/list/list").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));

        // Of the outdoor skills the ribbon dance is for girls; the boys' three are not open yet.
        Run("call Canvas/chat/Panel_skilltree(Clone) panel_skilltree.show_info 2");
        Run("wait 0.1");
        Assert.Equal(new[] { "???", "???", "???" }, Find(tree + "/info/mask/list/list").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        NoErrors();
    }

    [Fact]
    public void Tasks_open_pay_their_reward_expire_with_their_effect_and_light_badge_and_cue_until_clicked()
    {
        StartGame();
        Run("call Canvas UIManager.pushPanel task");
        // With no tasks, the NoTask text is enabled.
        Assert.True(Find(Tasks + "/mask/task/Text_NoTask").GetComponent<UnityEngine.UI.Text>().enabled);
        Run("call " + Tasks + " Panel_task.OnclosePanel");
        // After the panel is closed with no tasks, the badge count stays hidden.
        Assert.False(Active("Canvas/Panel_mainplay/Toggle_task/count"));

        Run("call Canvas/Panel_mainplay task_manager.add_task 1001");
        Run("call Canvas/Panel_mainplay task_manager.add_task 6302");
        // The random draw for kind 2 gives 6301 here, as the key list below asserts.
        Run("call Canvas/Panel_mainplay task_manager.add_random_task 2");
        Assert.Equal(new[] { 1001, 6302, 6301 }, task_manager.InstancManager.TaskDictionary.Keys);
        // Adding tasks lights both the badge count and the cue.
        Assert.True(Active("Canvas/Panel_mainplay/Toggle_task/count"));
        Assert.True(Active("Canvas/Panel_mainplay/Toggle_task/cue"));

        // Both tests that claim task 1001 first put skill 6101 straight into the learned
        // dictionary, without going through the skill panel.
        skill_manager.InstanceManager.LearnedDictionary.Add(6101, skill.create(6101));
        Rec.Imagination = 20;
        Run("wait 0.6");
        Run("call Canvas UIManager.pushPanel task");
        Assert.False(Find(Tasks + "/mask/task/Text_NoTask").GetComponent<UnityEngine.UI.Text>().enabled);
        Run("call " + Tasks + "/mask/task/list_task/1001 task.complete_task");
        // Claiming 1001 pays wisdom 10 and adds work 2.
        Assert.Equal(10, Rec.Wisdom);
        Assert.Equal(new[] { 2 }, workmanager.InstanceWorkmanager.MyworkInts);
        // The cue stays lit while 6302 is still unclaimed, and claiming 6302 clears it.
        Assert.True(Active("Canvas/Panel_mainplay/Toggle_task/cue"));
        Run("call " + Tasks + "/mask/task/list_task/6302 task.complete_task");
        Assert.False(Active("Canvas/Panel_mainplay/Toggle_task/cue"));
        Run("wait 2");
        Run("call " + Tasks + " Panel_task.OnclosePanel");

        // Moving to round 14 and calling isclose expires every task. Their effect leaves pressure
        // at 5 and the mood Sad, and the badge count goes off.
        Rec.round_current = 14;
        Run("call Canvas/Panel_mainplay task_manager.isclose");
        Assert.Empty(task_manager.InstancManager.TaskDictionary);
        Assert.Equal(5, Rec.Pressure);
        Assert.Equal(player_data.mood.Sad, player_data.Instance.CurrentMood);
        Assert.False(Active("Canvas/Panel_mainplay/Toggle_task/count"));

        Run("call Canvas/Panel_mainplay task_manager.add_task 6302");
        // A newly added task lights the cue again, and a click on the toggle clears it.
        Assert.True(Active("Canvas/Panel_mainplay/Toggle_task/cue"));
        Run("click Canvas/Panel_mainplay/Toggle_task");
        Assert.False(Active("Canvas/Panel_mainplay/Toggle_task/cue"));
        NoErrors();
    }

    [Fact]
    public void A_task_claimed_twice_before_its_row_goes_pays_once()
    {
        StartGame();
        Run("call Canvas/Panel_mainplay task_manager.add_task 1001");
        skill_manager.InstanceManager.LearnedDictionary.Add(6101, skill.create(6101));
        Run("call Canvas UIManager.pushPanel task");
        Run("call " + Tasks + "/mask/task/list_task/1001 task.complete_task");
        // The second claim comes before the row is gone. Wisdom 10 shows that the reward was paid
        // only once.
        Run("call " + Tasks + "/mask/task/list_task/1001 task.complete_task");
        Assert.Equal(10, Rec.Wisdom);
    }

    [Fact]
    public void Tricks_are_listed_by_rank_paged_in_the_book_and_expire_after_their_rounds()
    {
        // Two tricks are learned, and the list shows them together with the start skill's entry,
        // ordered by rank.
        StartGame(() => { Rec.LearnedTrickList.Add(6201); Rec.LearnedTrickList.Add(6202); });
        Run("call Canvas UIManager.pushPanel skill");
        Run("click " + Skills + "/mask/Button_skilltree/Button_trick");
        string book = "Canvas/chat/Panel_trick(Clone)";
        string list = book + "/mask/scroll/list";
        // all is the number of trick ids in the data, and both the percent text and the size of
        // page two are derived from it.
        int all = ReadXml.GetIDList("trick").Count;
        Assert.Equal(new[] { "Cartwheel", "Abacus flash", ReadXml.GetData("trick", DEF.BoyStartSkill).GetString("name") }, Find(list).transform.Cast<Transform>().Select(t => t.Find("Text").GetComponent<UnityEngine.UI.Text>().text));
        // The time left reads 9 followed by the Round string.
        Assert.Equal("9" + ReadXml.GetString("Round"), Text(list + "/Item_trick(Clone)/lefttime"));

        Run("click " + book + "/Button");
        string map = book + "/Panel_trickmap(Clone)";
        // The first page holds 12 entries.
        Assert.Equal(12, Find(map + "/list").transform.childCount);
        Assert.Equal("1/2", Text(map + "/Text"));
        // The percent is 100/all rounded to 2 places, followed by 1 collected of all; for example,
        // with all = 20 the arguments would be 5, 1 and 20.
        Assert.Equal(string.Format(ReadXml.GetString("Trick_MapComplete"), System.Math.Round(100.0f / all, 2), 1, all), Text(map + "/percent"));
        // Clicking next twice still shows 2/2, so paging stops at the last page.
        Run("click " + map + "/next");
        Run("click " + map + "/next");
        Assert.Equal("2/2", Text(map + "/Text"));
        Assert.Equal(all - 12, Find(map + "/list").transform.childCount);

        // At round 12, trick_delete drops the expired trick 6202 from the rank list. After the
        // wait the list is rebuilt with 2 rows, and Trick_CantWinFace is fed.
        Rec.round_current = 12;
        Run("call Canvas/trick trick_manager.trick_delete");
        Run("wait 0.1");
        Assert.Equal(new[] { 6201, DEF.BoyStartSkill }, trick_manager.InstanceManager.TricksrankInts);
        Assert.Equal(2, Find(list).transform.childCount);
        Assert.True(Fed("Trick_CantWinFace"));
        NoErrors();
    }

    [Fact]
    public void Mail_from_effects_is_stacked_shown_newest_first_and_read_away()
    {
        StartGame();
        // With an empty stack, show_mail opens no box.
        Run("call Canvas/mail mail_manager.show_mail");
        Assert.Null(Find("Canvas/Panel_mail(Clone)"));

        // Each effect pushes a mail. The box shows 6302 first, and click_next replaces it with
        // 60011.
        Effect(6001);
        Effect(6003);
        Run("call Canvas/mail mail_manager.show_mail");
        string box = "Canvas/Panel_mail(Clone)";
        Assert.Equal("A new game", Text(box + "/6302/title"));
        Run("call " + box + " item_manager_mail.click_next");
        Run("wait 0.1");
        // Only the 60011 item and the Button node remain under the box.
        Assert.Equal(new[] { "60011", "Button" }, Children(box));
        Assert.Equal(ReadXml.GetString("IQ") + " ", Text(box + "/60011/reward"));
        Run("call " + box + " item_manager_mail.click_next");
        Run("wait 0.1");
        // Reading the last mail destroys the box and empties the stack.
        Assert.Null(Find(box));
        Assert.Empty(mail_manager.InstanceManager.MailstackMails);
        NoErrors();
    }

    [Fact]
    public void Effects_open_activities_listed_by_kind_used_for_potential_and_closed()
    {
        StartGame();
        // 6006 is applied twice so that the list is checked with a repeated effect.
        foreach (int id in new[] { 6006, 6007, 6008, 6006 })
            Effect(id);
        Assert.Equal(player_data.mood.Joy, player_data.Instance.CurrentMood);
        Assert.Equal(6303, mail_manager.InstanceManager.MailstackMails.Peek().id);

        Run("call Canvas UIManager.pushPanel activity");
        string panel = "Canvas/Panel_activity(Clone)";
        // Each activity appears under its own kind: daily, amusement or duty.
        Assert.Equal(new[] { "6501" }, Children(panel + "/daily/item_list"));
        Assert.Equal(new[] { "6502" }, Children(panel + "/amusement/item_list"));
        Assert.Equal(new[] { "6503" }, Children(panel + "/duty/item_list"));

        // Potentiality 4 is too little for 6502, so nothing changes and Potentiality_NotEnough is
        // fed.
        Rec.Potentiality = 4;
        Run("call " + panel + "/amusement/item_list/6502 activity.activity_use");
        Assert.Equal(4, Rec.Potentiality);
        Assert.True(Fed("Potentiality_NotEnough"));
        // 6501 takes potentiality from 4 down to 1 and raises charm to 2.
        Run("call " + panel + "/daily/item_list/6501 activity.activity_use");
        Assert.Equal(1, Rec.Potentiality);
        Assert.Equal(2, Rec.Charm);

        // After 6011 is applied twice, confidence is 1 and 6501 is closed. The keys are sorted so
        // that the check does not depend on the dictionary's order.
        Effect(6011);
        Effect(6011);
        Assert.Equal(1, Rec.Confidence);
        Assert.Equal(new[] { 6502, 6503 }, activity_manager_daily.instance.activity_dict.Keys.OrderBy(k => k));
        NoErrors();
    }
}
