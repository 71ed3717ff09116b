/*
 * Drives the week's contest panels through the scripted engine loop. Each test starts a save, sets
 * the round so that the following PlayWeek queues the wanted action, then opens the contest by
 * clicking named paths and advances game time with "wait". The helpers poll in bounded loops
 * (ChatBox, Chats, WaitFor, DuelRounds, SetTiles), so a panel that never closes ends the loop and
 * lets the later asserts fail instead of hanging the test. Player stats are pushed to extreme
 * values before a contest so its outcome is fixed. Results are read back from player_data, the Log
 * lines and the reward and mail panels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The week's contests: the face duel, the class election, the essay, the revision and the
/// talent show.
/// </summary>
public class ContestTests : GameTest
{
    const string Choose = "Canvas/actions/1";
    const string Fight = "Canvas/actions/Panel_fight(Clone)";

    /// <summary>
    /// Every test except the daughter one starts this way; that test calls StartSave(2) and Dig
    /// itself, in the same order.
    /// </summary>
    void NewGame()
    {
        StartSave();
        Dig();
    }

    /// <summary>
    /// Plays the week after the given round, which queues that week's actions.
    /// </summary>
    void PlayWeekAfter(int round)
    {
        // SetRound must run before PlayWeek, because the week played is the one after the given
        // round. For example, 3 plays round four, where the first duel is queued.
        SetRound(round);
        PlayWeek();
    }

    GameObject ChatBox()
    {
        // The last child of Canvas/chat whose name ends in (Clone) is the newest chat box spawned.
        // The result is null once none is left, which is what stops the loops that call this.
        return Find("Canvas/chat").transform.Cast<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name.EndsWith("(Clone)"));
    }

    /// <summary>
    /// Reads every chat line to its end and clicks on until no chat is left.
    /// </summary>
    void Chats()
    {
        // Capped at 400 passes of 0.2 s, which is 80 s of game time. The next button is clicked
        // only while it is shown; otherwise the pass only lets time run.
        for (int i = 0; i < 400 && ChatBox() != null; i++)
        {
            if (ChatBox().transform.Find("next").gameObject.activeSelf)
                EngineLoop.Click(ChatBox());
            Run("wait 0.2");
        }
    }

    void WaitFor(string path)
    {
        // Polls at most 200 times, 0.2 s apart (40 s). It returns quietly if the path never
        // appears, leaving the caller's asserts to report it.
        for (int i = 0; i < 200 && Find(path) == null; i++)
            Run("wait 0.2");
    }

    void Learn(params int[] tricks)
    {
        // Writes straight into LearnedTricks, keyed by trick id, without going through any in-game
        // learning step.
        foreach (int id in tricks)
            trick_manager.InstanceManager.LearnedTricks.Add(id, trick.create(id));
    }

    /// <summary>
    /// Opens the duel of the week after the given round (the first, in round four, by default)
    /// with the tricks learned, and waits for the first choice.
    /// </summary>
    void StartDuel(int after = 3, string duel = "1")
    {
        // Selects the duel slot in the action list and confirms it. It then waits until the fight
        // list holds an entry named after the first learned trick id, which marks that the first
        // choice is offered.
        PlayWeekAfter(after);
        Run("click Canvas/actions/list/" + duel);
        Run("click Canvas/actions/" + duel + "/confirm");
        WaitFor(Fight + "/list/" + trick_manager.InstanceManager.LearnedTricks.Keys.First());
    }

    /// <summary>
    /// Picks the first trick offered (or the helpless option) in each round left.
    /// </summary>
    void DuelRounds()
    {
        // At most 200 rounds of 0.5 s each. The first offered child is clicked by its name; when
        // the list is empty the pass only waits.
        for (int i = 0; i < 200 && Find(Fight) != null; i++)
        {
            Transform list = Find(Fight + "/list").transform;
            if (list.childCount > 0)
                Run("click " + Fight + "/list/" + list.GetChild(0).name);
            Run("wait 0.5");
        }
    }

    [Fact]
    public void Duel_choice_shows_at_most_nine_tricks_and_allows_one_reshuffle()
    {
        NewGame();
        // Nine tricks are learned so the choice list can be filled to its limit.
        Learn(8010002, 8010003, 8010004, 8010005, 8010006, 8010007, 8010008, 8010009, 8010010);
        PlayWeekAfter(3);
        Run("click Canvas/actions/list/1");
        // FacefightList is still empty right after the choice opens.
        Assert.Empty(action_manager.Instance.FacefightList);
        Assert.Equal(9, Find(Choose + "/list").transform.childCount);
        // The second change click is refused. Exactly one Fight_NoEnoughTime line must be logged,
        // which is what limits the player to one reshuffle.
        Run("click " + Choose + "/change");
        Run("click " + Choose + "/change");
        Assert.Single(Log, l => l.Contains(ReadXml.GetString("Fight_NoEnoughTime")));
        Run("click " + Choose + "/confirm");
        Run("wait 0.1");
        Assert.Null(Find(Choose));
        // After confirm the choice panel is gone and the fight carries all nine tricks in
        // finalList.
        Assert.Equal(9, Find(Fight).GetComponent<panel_fight>().finalList.Count);
    }

    [Theory]
    [InlineData(3, "1", new[] { 8010002, 8010003, 8010004, 8010005 }, 30)]
    [InlineData(3, "1", new[] { 8010007, 8010009 }, 55)]
    [InlineData(45, "2", new[] { 8010004, 8010006, 8010008, 8010010 }, 15)]
    public void Duel_knockout_pays_face_once_in_round_five_or_before(int after, string duel, int[] learned, int paid)
    {
        NewGame();
        Learn(learned);
        float face = player_data.Instance.Face;
        StartDuel(after, duel);
        DuelRounds();
        Run("wait 10");
        Assert.Null(Find(Fight));
        Assert.Equal(face + paid, player_data.Instance.Face);
        Assert.Single(Log, l => l.Contains(ReadXml.GetString("Fight_Win")));
        NoErrors();
    }

    [Fact]
    public void A_daughter_learns_the_trick_of_week_24_and_brags_with_it_in_week_46()
    {
        StartSave(2);
        Dig();
        PlayWeekAfter(23);
        // Wisdom is set to 25 before LearnSkill(8010010) in the week after round 23. ClearActions
        // then drops that week's queue, so only the queue of the week after 45 is checked, where
        // slot 2 must list Beatboxing among its texts.
        player_data.Instance.Wisdom = 25;
        LearnSkill(8010010);
        ClearActions();
        PlayWeekAfter(45);
        Run("click Canvas/actions/list/2");
        Assert.Contains("Beatboxing", Find("Canvas/actions/2/list").GetComponentsInChildren<Text>().Select(t => t.text));
    }

    [Theory]
    [InlineData(0, -50)]
    [InlineData(3, 20)]
    public void Duel_without_knockout_pays_the_difference_after_round_five(int learned, int paid)
    {
        NewGame();
        Learn(new[] { 8010002, 8010003, 8010004 }.Take(learned).ToArray());
        float face = player_data.Instance.Face;
        StartDuel();
        DuelRounds();
        Assert.Null(Find(Fight));
        Assert.Equal(face + paid, player_data.Instance.Face);
        if (paid < 0)
            Assert.Contains(Log, l => l.Contains(ReadXml.GetString("Fight_LittleFail")));
        else
            Assert.Equal("+" + paid, Find("Canvas/Panel_reward(Clone)/Amount").GetComponent<Text>().text);
    }

    [Fact]
    public void Running_from_the_duel_starts_its_chat_and_closes_the_duel_after_it()
    {
        NewGame();
        float face = player_data.Instance.Face;
        StartDuel();
        // Running away leaves the fight panel open until its chat is read through, and face must
        // not change.
        Run("click " + Fight + "/runaway");
        Assert.NotNull(Find(Fight));
        Chats();
        Assert.Null(Find(Fight));
        Assert.Equal(face, player_data.Instance.Face);
    }

    [Fact]
    public void Election_runs_three_candidates_turns_and_a_win_pays_wisdom_and_the_achievement()
    {
        const string Election = "Canvas/Panel_candidate(Clone)";
        NewGame();
        // Charm is pushed to 100000 so the player's candidate wins the election held in the week
        // after round 21.
        player_data.Instance.Charm = 100000;
        PlayWeekAfter(21);
        float wisdom = player_data.Instance.Wisdom;
        Run("click Canvas/actions/list/candidate(Clone)");
        Run("wait 2.5");
        int moves = 0;
        // Each pass reads the chats first. When player3's trigger list is shown it is the player's
        // turn: the masses slider must equal player3's share of all three candidates' masses (30
        // of 100 gives 0.3, checked to 3 decimals), and then the first method is clicked.
        // Otherwise the Mask is clicked to move on.
        for (int i = 0; i < 100 && Find(Election) != null; i++)
        {
            Chats();
            if (Find(Election) == null)
                break;
            if (Find(Election + "/Panel/player3/trigger_list").activeSelf)
            {
                candidate[] all = Enumerable.Range(1, 3).Select(n => Find(Election + "/Panel/player" + n).GetComponent<candidate>()).ToArray();
                Assert.Equal(all[2].masses / (float)all.Sum(c => c.masses), Find(Election + "/Panel/player3/masses").GetComponent<Slider>().value, 3);
                Run("click " + Election + "/Panel/player3/trigger_list/Item_method(Clone)/Text");
                moves++;
            }
            else
                Run("click " + Election + "/Mask");
            Run("wait 5");
        }
        Assert.Null(Find(Election));
        // A win takes five player turns and pays 20 × 22 = 440 wisdom.
        Assert.Equal(5, moves);
        Assert.Equal(wisdom + 20 * 22, player_data.Instance.Wisdom);
        Assert.Equal(1, player_data.Instance.candidateCount);
        Assert.Contains("Achievement: Class cadre", Log);
    }

    [Fact]
    public void Essay_picks_element_and_style_writes_forty_seconds_and_its_rank_pays_wisdom()
    {
        const string Essay = "Canvas/Panel_composition(Clone)";
        NewGame();
        // The four stats at 100000 push the essay past the top threshold. The rank counts how many
        // of 500, 1000, 1800 and 2800 the summed score exceeds, so a score of 3000 gives rank 4.
        player_data.Instance.Iq = player_data.Instance.Eq = player_data.Instance.Imagination = player_data.Instance.Memory = 100000;
        PlayWeekAfter(30);
        float wisdom = player_data.Instance.Wisdom;
        Run("click Canvas/actions/list/composition(Clone)");
        Chats();
        Run("wait 0.3");
        // The element and the style are each chosen from three buttons, and the first one is
        // clicked both times.
        Assert.Equal(3, Find(Essay + "/buttons").transform.childCount);
        Run("click " + Essay + "/buttons/" + Find(Essay + "/buttons").transform.GetChild(0).name);
        Run("wait 0.3");
        Chats();
        Run("wait 0.3");
        Run("click " + Essay + "/buttons/" + Find(Essay + "/buttons").transform.GetChild(0).name);
        Run("wait 0.3");
        Chats();
        // The writing runs 40 s. After 39 s no chat may be open, and the 1.2 s that follow pass
        // the end.
        Run("wait 39");
        Assert.Null(ChatBox());
        Run("wait 1.2");
        Panel_composite essay = Find(Essay).GetComponent<Panel_composite>();
        int score = essay.Logic + essay.Imagination + essay.Conception + essay.Skill;
        int rank = new[] { 500, 1000, 1800, 2800 }.Count(min => score > min);
        Assert.Equal(4, rank);
        Chats();
        Assert.Null(Find(Essay));
        // Rank 4 pays 1000 wisdom.
        Assert.Equal(wisdom + 1000, player_data.Instance.Wisdom);
        Assert.Equal(1, player_data.Instance.compositionCount);
        Assert.Contains("Achievement: No first", Log);
    }

    [Fact]
    public void Essay_starts_every_value_at_zero_and_a_caught_inspiration_removes_every_other()
    {
        NewGame();
        // The panel is built directly from Resources. Logic is set to 7 before init so the test
        // shows init resets it to 0.
        Panel_composite essay = Object.Instantiate(Resources.Load<GameObject>("UIpanel/Panel_composition"), Find("Canvas").transform).GetComponent<Panel_composite>();
        essay.id = 1;
        essay.Logic = 7;
        essay.init();
        Assert.Equal("0", essay.LogicText.text);
        essay.create_inspiration();
        essay.create_inspiration();
        Transform list = essay.ListGameObject.transform;
        // The second inspiration takes the first one's name, so the click by path hits the first.
        // Afterwards one child must be left.
        list.GetChild(1).name = list.GetChild(0).name;
        Run("click Canvas/Panel_composition(Clone)/list/" + list.GetChild(0).name);
        Run("wait 0.1");
        Assert.Equal(1, list.childCount);
    }

    /// <summary>
    /// Gives the revision's tiles these ids, in order, and waits for the panel to take them in.
    /// </summary>
    void SetTiles(panel_review review, params int[] ids)
    {
        // Waits up to 8 s (40 × 0.2) while is_doing_conbine is set, so the ids are not set in the
        // middle of a merge. After setting the ids, 1 s lets the panel act on them.
        for (int i = 0; i < 40 && review.is_doing_conbine; i++)
            Run("wait 0.2");
        for (int i = 0; i < ids.Length; i++)
            review.ListGameObject.transform.GetChild(i).GetComponent<review_point>().init(ids[i]);
        Run("wait 1");
    }

    [Fact]
    public void Revision_merges_three_tiles_each_click_costs_two_and_a_question_pays_its_wisdom()
    {
        const string Review = "Canvas/lifeprocess_manager/Panel_review(Clone)";
        NewGame();
        PlayWeekAfter(39);
        // Potentiality is set to 50 so there is enough for the tile clicks.
        player_data.Instance.Potentiality = 50;
        Run("click " + Main + "/bg/stage/player");
        Run("wait 2");
        panel_review review = Find(Review).GetComponent<panel_review>();
        Transform list = review.ListGameObject.transform;
        // Tiles 0, 1 and 2 are 1001, and they must merge into a single 1002 at index 0.
        SetTiles(review, 1001, 1001, 1001, 2001, 1001, 2001, 1001, 2001, 1001);
        Assert.Equal(1002, list.GetChild(0).GetComponent<review_point>().id);
        float potential = player_data.Instance.Potentiality;
        Run("click " + Review + "/Panel/list/review_point(Clone)");
        // Each tile click costs 2 potentiality.
        Assert.Equal(potential - 2, player_data.Instance.Potentiality);

        int[] needs = review.transform.Find("need1").GetComponentsInChildren<review_point>().Select(p => p.id).ToArray();
        // The ids need1 asks for fill the first slots. The rest are chosen by index up to nine:
        // 1001 at even and 2001 at odd. With two needs, indexes 2 to 8 give 1001, 2001, 1001,
        // 2001, 1001, 2001, 1001.
        SetTiles(review, needs.Concat(Enumerable.Range(needs.Length, 9 - needs.Length).Select(k => k % 2 == 0 ? 1001 : 2001)).ToArray());
        // answers is a private field, so it is read by reflection. The first answer's name is a
        // review_question id, and that row's reward must be added to wisdom when the answer is
        // clicked.
        GameObject answer = ((GameObject[])typeof(panel_review).GetField("answers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(review))[0];
        int reward = int.Parse(ReadXml.GetData("review_question", int.Parse(answer.name)).GetString("reward"));
        float wisdom = player_data.Instance.Wisdom;
        EngineLoop.Click(answer);
        Assert.Equal(wisdom + reward, player_data.Instance.Wisdom);
    }

    const string Show = "Canvas/Panel_starshow(Clone)";

    [Fact]
    public void Talent_show_scores_the_picked_trick_and_pays_the_award_of_its_threshold()
    {
        NewGame();
        Learn(8010004);
        // Trick 8010004 is learned and four stats are set to 4000. The list must offer two
        // entries, and the score must exceed 90 to earn 500 wisdom, 200 face, the award count, the
        // achievement and the StartTrick_Reward2 mail.
        player_data.Instance.Iq = player_data.Instance.Charm = player_data.Instance.Imagination = player_data.Instance.Memory = 4000;
        PlayWeekAfter(11);
        float wisdom = player_data.Instance.Wisdom, face = player_data.Instance.Face;
        Run("click Canvas/actions/list/starshow(Clone)");
        Run("wait 0.1");
        Transform list = Find(Show + "/Panel/list").transform;
        Assert.Equal(2, list.childCount);
        EngineLoop.Click(list.Cast<Transform>().First(t => t.GetComponent<trick>().id == 8010004).gameObject);
        Run("click " + Show + "/Panel_confirm(Clone)/Button");
        int score = list.GetComponent<starshow_trick>().myscore;
        Assert.True(score > 90);
        for (int i = 0; i < 40 && Find(Show) != null; i++)
        {
            Chats();
            Run("wait 0.5");
        }
        Assert.Null(Find(Show));
        Assert.Equal(wisdom + 500, player_data.Instance.Wisdom);
        Assert.Equal(face + 200, player_data.Instance.Face);
        Assert.Equal(1, player_data.Instance.starBigAwardCount);
        Assert.Contains("Achievement: Who are you?", Log);
        Assert.Contains(Find("Canvas/emailbox").transform.Cast<Transform>(), t => t.GetComponent<Text>().text == ReadXml.GetString("StartTrick_Reward2"));
    }

    [Fact]
    public void Giving_up_the_talent_show_asks_first()
    {
        NewGame();
        PlayWeekAfter(11);
        Run("click Canvas/actions/list/starshow(Clone)");
        Run("wait 0.1");
        // The show's Button opens a confirm panel with the StartTrick_GiveUp text. Closing it
        // keeps the show open; the confirm Button ends it.
        Run("click " + Show + "/Button");
        Assert.Equal(ReadXml.GetString("StartTrick_GiveUp"), Find(Show + "/Panel_confirm(Clone)/Text").GetComponent<Text>().text);
        Run("click " + Show + "/Panel_confirm(Clone)/close");
        Run("wait 0.1");
        Assert.NotNull(Find(Show + "/Panel/list"));
        Run("click " + Show + "/Button");
        Run("click " + Show + "/Panel_confirm(Clone)/Button");
        Run("wait 0.1");
        Assert.Null(Find(Show));
    }
}
