using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The running game. Its stats are those of the current record, read and written in place, so
/// saving the record keeps them; the rest lasts while the game runs.
/// </summary>
public class player_data
{
    public enum mood { normal, Joy, Sad, ill, excited, angry, disappoint, care, loving, fear, yearn, passion, calm }

    public static player_data Instance = new player_data();

    /// <summary>
    /// The last round of a generation and the rounds in which the systems open.
    /// </summary>
    public static int end_round = 48;
    public static int skill_open_round = 2;
    public static int facefight_open_round = 4;
    public static int facereward_open_round = 7;
    public static int pressure_open_round = 8;
    public static int shop_open_round = 9;
    public static int work_open_round = 9;
    public static int starshow_talk_round = 12;
    public static int girl_open_round = 14;

    /// <summary>
    /// Growth stages by age (before the first one the child is a baby); GrowRounds gives the
    /// first round of each, as the ages of week_data run, the last one the exam's round at 18.
    /// The other arrays hold one entry a stage.
    /// </summary>
    public static int[] GrowSort = { 3, 7, 10, 13, 16, 18 };
    public static Dictionary<int, int> GrowRounds = new Dictionary<int, int>
    {
        { 3, 4 }, { 7, 12 }, { 10, 21 }, { 13, 30 }, { 16, 39 }, { 18, 48 }
    };
    public static string[] GrowAnim = { "idle3", "idle7", "idle10", "idle13", "idle16" };
    public static string[] GrowText = { "Grow_3", "Grow_7", "Grow_10", "Grow_13", "Grow_16" };
    public static string[] GrowEndPic = { "grow_3", "grow_7", "grow_10", "grow_13", "" };
    public static int[] GrowChat = { 40003, 40007, 40010, 40013, 40016 };

    public string[] moodStr = { "Mood_normal", "Mood_Joy", "Mood_Sad", "Mood_ill", "Mood_excited", "Mood_angry", "Mood_disappoint", "Mood_care", "Mood_loving", "Mood_fear", "Mood_yearn", "Mood_passion", "Mood_calm" };
    public string[] moodDetailStr = { "MoodDetail_normal", "MoodDetail_Joy", "MoodDetail_Sad", "MoodDetail_ill", "MoodDetail_excited", "MoodDetail_angry", "MoodDetail_disappoint", "MoodDetail_care", "MoodDetail_loving", "MoodDetail_fear", "MoodDetail_yearn", "MoodDetail_passion", "MoodDetail_calm" };
    /// <summary>
    /// 1 calm, 2 happy, 3 unhappy: picks the mood background.
    /// </summary>
    public int[] moodType = { 1, 2, 3, 3, 2, 3, 3, 1, 2, 3, 1, 2, 1 };

    public mood CurrentMood = mood.normal;
    public int PotentialTime;
    public int snacksTime;
    public float Exp;
    public bool lotteryBought;
    public int plan_sort_index;
    public float Potential_max = 100;

    public GameObject panel_face_text;
    public GameObject panel_money_text;
    public GameObject panel_potential_text;
    public GameObject panel_wisdom_text;
    public GameObject panel_parentdream_slider;
    public GameObject panel_pressure_slider;

    record R { get { return record_manager.InstanceManagerRecord.CurrentRecord; } }

    public int Round_current { get { return R.round_current; } set { R.round_current = value; } }
    public int Generations { get { return R.Generations; } set { R.Generations = value; } }
    public float Potentiality { get { return R.Potentiality; } set { R.Potentiality = value; } }
    public int potentiality_round { get { return R.PotentialityRound; } set { R.PotentialityRound = value; } }
    public float Wisdom { get { return R.Wisdom; } set { R.Wisdom = value; } }
    public float Iq { get { return R.Iq; } set { R.Iq = value; } }
    public float Eq { get { return R.Eq; } set { R.Eq = value; } }
    public float Imagination { get { return R.Imagination; } set { R.Imagination = value; } }
    public float Memory { get { return R.Memory; } set { R.Memory = value; } }
    public float Stamination { get { return R.Stamination; } set { R.Stamination = value; } }
    public float Charm { get { return R.Charm; } set { R.Charm = value; } }
    public float Confidence { get { return R.Confidence; } set { R.Confidence = value; } }
    public float Pressure { get { return R.Pressure; } set { R.Pressure = value; } }
    public float Parentdream { get { return R.Parentdream; } set { R.Parentdream = value; } }
    public float Face { get { return R.Face; } set { R.Face = value; } }
    public int Money { get { return R.money; } set { R.money = value; } }
    public int Round_money { get { return R.round_money; } set { R.round_money = value; } }
    public int Shadow { get { return R.Shadow; } set { R.Shadow = value; } }
    public int age { get { return R.age; } set { R.age = value; } }
    public int naodong_level { get { return R.naodong_level; } set { R.naodong_level = value; } }
    public float naodong_add_value { get { return R.naodong_add_value; } set { R.naodong_add_value = value; } }
    public List<int> status { get { return R.status; } set { R.status = value; } }
    public Dictionary<int, int> FriendlistDictionary { get { return R.FriendlistDictionary; } set { R.FriendlistDictionary = value; } }
    public string self_name { get { return R.self_name; } set { R.self_name = value; } }
    public string school { get { return R.school; } set { R.school = value; } }
    public string father_name { get { return R.father_name; } set { R.father_name = value; } }
    public string mother_name { get { return R.mother_name; } set { R.mother_name = value; } }
    public int father_job { get { return R.father_job; } set { R.father_job = value; } }
    public List<int> father_status { get { return R.father_status; } set { R.father_status = value; } }
    public int mother_id { get { return R.mother_id; } set { R.mother_id = value; } }
    public int father_id { get { return R.father_id; } set { R.father_id = value; } }
    public bool importSchool { get { return R.importSchool; } set { R.importSchool = value; } }
    public int ideal { get { return R.ideal; } set { R.ideal = value; } }
    public int gaokaotype { get { return R.gaokaotype; } set { R.gaokaotype = value; } }
    public int math { get { return R.math; } set { R.math = value; } }
    public int chinese { get { return R.chinese; } set { R.chinese = value; } }
    public int english { get { return R.english; } set { R.english = value; } }
    public int Liberalarts { get { return R.Liberalarts; } set { R.Liberalarts = value; } }
    public int science { get { return R.science; } set { R.science = value; } }
    public int candidateCount { get { return R.candidateCount; } set { R.candidateCount = value; } }
    public int compositionCount { get { return R.compositionCount; } set { R.compositionCount = value; } }
    public int starBigAwardCount { get { return R.starBigAwardCount; } set { R.starBigAwardCount = value; } }
    public int lotteryCount { get { return R.lotteryCount; } set { R.lotteryCount = value; } }
    public int lotteryRewardCount { get { return R.lotteryRewardCount; } set { R.lotteryRewardCount = value; } }
    public int[] lotteryNum { get { return R.lotteryNum; } set { R.lotteryNum = value; } }
    public int[] lotteryRewardNum { get { return R.lotteryRewardNum; } set { R.lotteryRewardNum = value; } }

    /// <summary>
    /// The gains of a new week: each stat by its per-round gain, potential up to its maximum, the
    /// pocket money, and from the round favours open one more favour request.
    /// </summary>
    public void week_data_add()
    {
        Iq += R.IQ_round;
        Eq += R.EQ_round;
        Imagination += R.ImaginationRound;
        Memory += R.MemoryRound;
        Stamination += R.StaminationRound;
        if (Potentiality < Potential_max)
            Potentiality = Mathf.Min(Potential_max, Potentiality + potentiality_round);
        Money += Round_money;
        if (Round_current >= facereward_open_round)
            facereward_manager.InstanceFacerewardManager.RewardTimes += 1;
    }

    /// <summary>
    /// The school of the week's row of week_data; a child admitted to the key school
    /// (importSchool) goes to the row's import_school.
    /// </summary>
    public void change_school()
    {
        XmlData week = ReadXml.GetData("week_data", Round_current);
        school = week.GetString(importSchool ? "import_school" : "school");
    }

    /// <summary>
    /// What a dug brain node grants: wisdom as it is, a stat times the naodong bonus, or a
    /// per-round gain.
    /// </summary>
    public void add_player_value(naodong node)
    {
        float bonus = node.value * naodong_add_value;
        switch (node.valueType)
        {
            case NaodongValueType.Wisdom: Wisdom += node.value; break;
            case NaodongValueType.IQ: Iq += bonus; break;
            case NaodongValueType.EQ: Eq += bonus; break;
            case NaodongValueType.Imagination: Imagination += bonus; break;
            case NaodongValueType.Memory: Memory += bonus; break;
            case NaodongValueType.Stamination: Stamination += bonus; break;
            case NaodongValueType.RoundIQ: R.IQ_round += node.value; break;
            case NaodongValueType.RoundEQ: R.EQ_round += node.value; break;
            case NaodongValueType.RoundImagination: R.ImaginationRound += node.value; break;
            case NaodongValueType.RoundMemory: R.MemoryRound += node.value; break;
            case NaodongValueType.RoundStamination: R.StaminationRound += node.value; break;
        }
    }
}
