/*
 * Covers the ways money and potential are spent and earned on the main screen: the weekly shop and
 * its lottery, the job board, the red packet tapping game and the music player. Tests start a
 * save, turn weeks with PlayWeek, click through panels by path and check money, potential, records
 * and the log. Two tests edit the in-memory work table and undo the edit in finally, so later
 * tests see the table unchanged.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Spending and earning: the shop, the lottery, the jobs, the red packet tug and the music player.
/// </summary>
public class ShopTests : GameTest
{
    const string Shop = Main + "/panel_shop(Clone)";
    const string Slots = Shop + "/mask/Rect/list";
    const string Lottery = Main + "/Panel_Lottery(Clone)";
    const string Chat = "Canvas/chat/Panel_chat(Clone)";

    /// <summary>
    /// A new save of a son (sex 1) or daughter (2) on the main screen in the given round, with the
    /// week's potential spent.
    /// </summary>
    void NewGame(int round, int sex = 1)
    {
        StartSave(sex);
        Dig();
        SetRound(round);
    }

    string[] Offered()
    {
        // Only active slots count as offered, in their order under the list.
        return Find(Slots).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    bool Tipped(string key)
    {
        // The key is turned into its localized text first, because tips reach the log as text
        // rather than as keys.
        return Log.Any(l => l.Contains(ReadXml.GetString(key)));
    }

    [Fact]
    public void Shop_offers_by_round_sex_and_purchases_and_buying_spends_and_applies_the_item()
    {
        NewGame(8);
        PlayWeek();
        Assert.True(Find(Main + "/button_shop").activeSelf);
        player_data.Instance.Money = 60;
        Run("click " + Main + "/button_shop");
        Run("wait 0.1");
        Assert.Equal(new[] { "701006", "701001", "701010", "701003", "701002", "701004" }, Offered());
        Run("click " + Slots + "/701002");
        // 701002 costs 20, taking money from 60 to 40. A second click is refused as buy-once and
        // leaves the money alone.
        Assert.Equal(40, player_data.Instance.Money);
        Assert.Contains(lifeprocess_manager.InstanceLifeprocessManager.CurrentLifeprocesseslList, p => p.Name == "Kite flying");
        Assert.NotNull(Find(Slots + "/701002/soldout(Clone)"));
        Run("click " + Slots + "/701002");
        Assert.True(Tipped("Shop_BuyOnce"));
        Assert.Equal(40, player_data.Instance.Money);
        Run("click " + Slots + "/701003");
        Assert.True(skill_manager.InstanceManager.UnlockDictionary.ContainsKey(8020001));
        Assert.Equal("Chess set", Find(Shop + "/info/name").GetComponent<Text>().text);
        Run("click " + Slots + "/701001");
        Assert.Equal(1, player_data.Instance.Charm);
        Run("click " + Slots + "/701004");
        Assert.True(Tipped("Shop_MoneyNotEnough"));
        // So far 20 went on 701002, 30 on 701003 and 5 on 701001. That leaves 5, so 701004 is
        // refused for lack of money.
        Assert.Equal(5, player_data.Instance.Money);
        player_data.Instance.Money = 20;
        // With 20 in hand, the first click buys 701001 for 5 (20 to 15) and the second is refused
        // with a different tip.
        Run("click " + Slots + "/701001");
        Run("click " + Slots + "/701001");
        Assert.True(Tipped("Shop_CantBuy"));
        Assert.Equal(15, player_data.Instance.Money);
        Run("click " + Shop + "/Button");
        PlayWeek();
        // 701001 is not recorded in the bought list.
        Assert.Equal(new[] { 701002, 701003 }, record_manager.InstanceManagerRecord.CurrentRecord.BoughtList);
        Run("click " + Main + "/button_shop");
        Run("wait 0.1");
        // A week later the bought slots are gone from the offer, and so is 701010.
        Assert.Equal(new[] { "701006", "701001", "701004" }, Offered());
    }

    [Fact]
    public void A_daughter_is_offered_the_doll_house_instead_of_the_robot()
    {
        NewGame(8, 2);
        PlayWeek();
        Run("click " + Main + "/button_shop");
        // 701005 takes the place that 701004 has for a son.
        Assert.Contains("701005", Offered());
        Assert.DoesNotContain("701004", Offered());
    }

    [Fact]
    public void Lottery_ticket_costs_its_price_and_the_draw_pays_from_the_pot_when_claimed()
    {
        NewGame(9);
        PlayWeek();
        player_data.Instance.Money = 30;
        Run("click " + Main + "/button_shop");
        Assert.Equal("lottery", Find(Shop + "/Image_Lottery").GetComponent<Image>().sprite.name);
        Run("click " + Shop + "/Image_Lottery");
        Run("click " + Lottery + "/UpBg/Buy");
        // 30 is short of the 40 ticket price, so nothing is bought and no numbers are drawn.
        Assert.Contains(Log, l => l.Contains(string.Format(ReadXml.GetString("Lottery_MoneyNotEnough"), 40)));
        Assert.Null(player_data.Instance.lotteryNum);
        player_data.Instance.Money = 100;
        // The fixed seed makes the drawn numbers, and so the match count, the same on every run.
        Random.InitState(2);
        Run("click " + Lottery + "/UpBg/Buy");
        Assert.Equal(60, player_data.Instance.Money);
        int[] mine = player_data.Instance.lotteryNum;
        // matches counts the player's numbers found among the prize numbers, and it indexes the
        // five payout shares below.
        int matches = mine.Count(n => player_data.Instance.lotteryRewardNum.Contains(n));
        Run("wait 2.1");
        Assert.True(Find(Lottery + "/UpBg/Brought").activeSelf);
        Run("click " + Lottery + "/Close");
        Run("click " + Shop + "/Button");
        PlayWeek();
        // The ticket is kept across the week turn and is only paid out when the lottery image is
        // clicked.
        Assert.Equal(mine, player_data.Instance.lotteryNum);
        int money = player_data.Instance.Money;
        Run("click " + Main + "/button_shop");
        Assert.Equal("lottery_open", Find(Shop + "/Image_Lottery").GetComponent<Image>().sprite.name);
        Run("click " + Shop + "/Image_Lottery");
        Assert.Null(player_data.Instance.lotteryNum);
        // The payout is the 400 pot times the share for the match count, rounded up, so 2 matches
        // give 100 and 3 give 200.
        Assert.Equal(money + Mathf.CeilToInt(400 * new[] { 0, 0.1f, 0.25f, 0.5f, 1 }[matches]), player_data.Instance.Money);
        Run("wait 4");
        // The chat row counts down from 80004 with the matches: none uses 80004 and four use
        // 80000.
        Assert.Equal(ReadXml.GetData("chat", 80004 - matches).GetString("text"), Find(Chat + "/Text").GetComponent<Text>().text);
        Run("click " + Chat);
        // The reward panel shows +100 whatever the match count.
        Assert.Equal("+100", Find("Canvas/Panel_reward(Clone)/Amount").GetComponent<Text>().text);
        Assert.Equal(0, player_data.Instance.lotteryCount);
        Assert.False(Find(Shop + "/Image_Lottery").activeSelf);
    }

    [Fact]
    public void Work_lists_the_jobs_spends_potential_to_start_and_pays_by_the_multiplier()
    {
        NewGame(11);
        PlayWeek();
        // Effects 503 and 504 are applied before the board opens, and the board then lists jobs 1
        // and 2.
        effect_data.Instance.Effect(503);
        effect_data.Instance.Effect(504);
        Run("call " + Main + "/facereward facereward_manager.open_panel");
        Run("click " + Main + "/facereward/Panel_facereward(Clone)/Button_work");
        string board = Main + "/facereward/panel_work(Clone)";
        Assert.Equal(new[] { "1", "2" }, Find(board + "/mask/Rect/list").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal("Lemonade stand", Find(board + "/info/name").GetComponent<Text>().text);
        player_data.Instance.Potentiality = 4;
        // With 4 potential the start is refused and no working panel opens. With 20 the start
        // costs 5.
        Run("click " + board + "/info/Button");
        Assert.True(Tipped("Work_PotentialityNotEnough"));
        Assert.Null(Find(board + "/panel_working(Clone)"));
        player_data.Instance.Potentiality = 20;
        Run("click " + board + "/info/Button");
        Assert.Equal(15, player_data.Instance.Potentiality);
        panel_working working = Find(board + "/panel_working(Clone)").GetComponent<panel_working>();
        int money = player_data.Instance.Money;
        // No pay has arrived by 9.5 s, and by 10.5 s it has.
        Run("wait 9.5");
        Assert.Equal(money, player_data.Instance.Money);
        Run("wait 1");
        Assert.True(working.Para > 1);
        // 20 coins for each tenth of the multiplier shown, e.g. 5.6 pays 112.
        Assert.Equal(money + 2 * Mathf.RoundToInt(working.Para * 10), player_data.Instance.Money);
        // After another 1.1 s, a click on the working panel closes it and the board stops working.
        Run("wait 1.1");
        Run("click " + board + "/panel_working(Clone)");
        Assert.Null(Find(board + "/panel_working(Clone)"));
        Assert.False(panel_work.InstancePanelWork.isWorking);
    }

    /// <summary>
    /// Opens the job board holding the given jobs, of which job 3 is not of the timed kind (type 1)
    /// and is used up once started, as the table allows.
    /// </summary>
    void OpenBoardWithUsedUpJob(params int[] jobs)
    {
        NewGame(11);
        PlayWeek();
        var work = ReadXml.GetList("work").value;
        // Row 3 becomes a copy of row 2's values with type set to "2". Copying the dictionary
        // leaves row 2 itself unchanged.
        work[3] = new XmlData(new System.Collections.Generic.Dictionary<string, string>(work[2].value) { ["type"] = "2" });
        // The given ids are added to MyworkInts, so they appear on the board opened next.
        workmanager.InstanceWorkmanager.MyworkInts.AddRange(jobs);
        Run("call " + Main + "/facereward facereward_manager.open_panel");
        Run("click " + Main + "/facereward/Panel_facereward(Clone)/Button_work");
        player_data.Instance.Potentiality = 30;
    }

    [Fact]
    public void A_used_up_job_leaves_the_board_and_the_next_job_can_start()
    {
        try
        {
            OpenBoardWithUsedUpJob(3, 1);
            string board = Main + "/facereward/panel_work(Clone)";
            Run("click " + board + "/mask/Rect/list/3");
            Run("click " + board + "/info/Button");
            Run("wait 0.1");
            // Job 3 costs 8 (30 to 22). Afterwards only job 1 remains and the info switches to it,
            // and starting it costs 5 more (22 to 17).
            Assert.Equal(22, player_data.Instance.Potentiality);
            Assert.Equal(new[] { "1" }, Find(board + "/mask/Rect/list").transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal("Lemonade stand", Text(board + "/info/name"));
            Run("click " + board + "/info/Button");
            Assert.NotNull(Find(board + "/panel_working(Clone)"));
            Assert.Equal(17, player_data.Instance.Potentiality);
        }
        finally
        {
            // Row 3 is taken out again, so the edited table does not reach other tests.
            ReadXml.GetList("work").value.Remove(3);
        }
    }

    [Fact]
    public void Using_up_the_last_job_empties_the_board()
    {
        try
        {
            OpenBoardWithUsedUpJob(3);
            string board = Main + "/facereward/panel_work(Clone)";
            Run("click " + board + "/info/Button");
            Run("wait 0.1");
            Assert.Equal(0, Find(board + "/mask/Rect/list").transform.childCount);
            // With the board empty, pressing start again spends nothing and logs no error.
            Run("click " + board + "/info/Button");
            Assert.Equal(22, player_data.Instance.Potentiality);
            NoErrors();
        }
        finally
        {
            ReadXml.GetList("work").value.Remove(3);
        }
    }

    [Fact]
    public void The_first_lesson_lost_or_won_gives_a_job_before_the_board_opens()
    {
        StartSave();
        Dig();
        PlayWeek();
        Run("click Canvas/actions/list/message(Clone)");
        SetRound(7);
        PlayWeek();
        PlayWeek();
        Run("hover " + Main + "/facereward/face_reward");
        Run("click " + Main + "/facereward/face_reward/Button_facereward(Clone)#2");
        string board = Main + "/facereward/panel_work(Clone)";
        // After the lesson, the board already holds job 1 the first time it opens.
        Assert.Equal(new[] { "1" }, Find(board + "/mask/Rect/list").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal("Lemonade stand", Find(board + "/info/name").GetComponent<Text>().text);
        NoErrors();
    }

    [Fact]
    public void Red_packet_is_two_rounds_of_taps_a_loss_chats_and_a_win_pays_with_its_achievement()
    {
        NewGame(17);
        PlayWeek();
        Run("click Canvas/actions/list/redpacket(Clone)");
        const string Packet = "Canvas/Panel_redpacket(Clone)";
        RedPacket packet = Find(Packet).GetComponent<RedPacket>();
        Slider bar = Find(Packet + "/Image_Bg/Slider").GetComponent<Slider>();
        // Slider_add_base is private, so it is read by reflection to watch how a tap raises it and
        // how it falls back.
        System.Reflection.FieldInfo strength = typeof(RedPacket).GetField("Slider_add_base", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        int money = player_data.Instance.Money;
        Run("wait 5");
        Assert.StartsWith("Red packet time!", Text(Chat + "/Text"));
        Run("click " + Chat);
        Run("wait 5.5");
        Assert.Equal("Luck comes in", Find(Packet + "/Couplet/Text_Left").GetComponent<Text>().text);
        Run("click " + Chat);
        Run("wait 1.1");
        // Left alone, the bar slides to the bottom: mom keeps the packet.
        Run("wait 10");
        // The first round is lost: the chat shows row 73001 and no money is paid.
        Assert.Equal(ReadXml.GetData("chat", 73001).GetString("text"), Find(Chat + "/Text").GetComponent<Text>().text);
        Assert.Equal(money, player_data.Instance.Money);
        Run("click " + Chat);
        Run("wait 4");
        Run("click " + Chat);
        Run("wait 1.1");
        Run("click " + Packet + "/Image_Bg");
        // A tap lifts the value above its 0.05 floor. It then drops by 0.018 within 0.03 s and is
        // back at 0.05 after another 0.3 s.
        float tapped = (float)strength.GetValue(packet);
        Assert.True(tapped > 0.05f);
        Run("wait 0.03");
        Assert.Equal(tapped - 0.018f, (float)strength.GetValue(packet), 4);
        Run("wait 0.3");
        Assert.Equal(0.05f, (float)strength.GetValue(packet));
        // Each loop step either taps or waits 0.03 s, for at most 480 steps. It taps only while
        // the bar is below 0.45 and at least 10 steps have passed since the last tap, and it stops
        // once Image_Bg is hidden.
        for (int frame = 0, last = 0; frame < 16 * 30 && Find(Packet + "/Image_Bg").activeSelf; frame++)
        {
            if (bar.value < 0.45f && frame - last >= 10)
            {
                Run("click " + Packet + "/Image_Bg");
                last = frame;
            }
            else
                Run("wait 0.03");
        }
        Run("wait 5");
        Assert.Equal("+80", Find(Packet + "/Panel_reward(Clone)/Amount").GetComponent<Text>().text);
        // Winning pays 80 and logs the achievement, and closing the reward panel removes the whole
        // packet.
        Assert.Equal(money + 80, player_data.Instance.Money);
        Assert.Contains("Achievement: Red envelope", Log);
        Run("click " + Packet + "/Panel_reward(Clone)/Close");
        Run("wait 0.1");
        Assert.Null(Find(Packet));
    }

    [Fact]
    public void Music_player_pauses_the_background_music_resumes_it_and_changes_track()
    {
        StartSave(1, () =>
        {
            // The callback sets the round to GrowRounds[16] and the background index to 2, and
            // with these the stage holds the Kuwo player.
            record_manager.InstanceManagerRecord.CurrentRecord.round_current = player_data.GrowRounds[16];
            record_manager.InstanceManagerRecord.CurrentRecord.backgroundIndex = 2;
        });
        const string Kuwo = Main + "/bg/stage/Kuwo(Clone)";
        AudioSource bgm = audio_manager.InstanceAudioManager.bgmSource;
        AudioSource player = Find(Kuwo + "/Audio Source").GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying);
        // Pointing at the player shows its buttons; a pressed button that hides itself lets the
        // pointer leave the player, which hides them again.
        void Press(string button)
        {
            Run("click " + Kuwo + "/Spine");
            Run("click " + Kuwo + "/Buttons/" + button);
        }
        Press("Play");
        // Play and Pause move the sound between the background music and the player, and playing
        // again resumes the same track.
        Assert.False(bgm.isPlaying);
        Assert.True(player.isPlaying);
        string track = player.clip.name;
        Assert.StartsWith("Kuwo_", track);
        Press("Pause");
        Assert.True(bgm.isPlaying);
        Assert.False(player.isPlaying);
        Press("Play");
        Assert.False(bgm.isPlaying);
        Assert.Equal(track, player.clip.name);
        Press("Next");
        // Next switches to another Kuwo_ track and keeps playing. 1.1 s later the player has
        // stopped, the background music is back and Play is shown again.
        Assert.NotEqual(track, player.clip.name);
        Assert.True(player.isPlaying);
        Run("wait 1.1");
        Assert.False(player.isPlaying);
        Assert.True(bgm.isPlaying);
        Assert.True(Find(Kuwo + "/Buttons/Play").activeSelf);
    }
}
