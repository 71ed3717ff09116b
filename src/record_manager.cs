using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The save records, kept in Application.persistentDataPath + DEF.PATH_SAVE_GAME; the current one
/// is the game being played. Before any record is chosen the current record is a blank one that is
/// not in the list.
/// </summary>
public class record_manager
{
    static record_manager instance;

    public static record_manager InstanceManagerRecord
    {
        get
        {
            if (instance == null)
                instance = new record_manager();
            return instance;
        }
    }

    public List<record> RecordsList = new List<record>();
    public record CurrentRecord = new record();

    string SavePath { get { return Application.persistentDataPath + DEF.PATH_SAVE_GAME; } }

    record_manager()
    {
        if (File.Exists(SavePath))
            RecordsList = (List<record>)IOHelper.GetData(SavePath, typeof(List<record>));
    }

    public void save_data()
    {
        IOHelper.SetData(SavePath, RecordsList);
    }

    /// <summary>
    /// A new save named name, with a first child of a random sex; it becomes the current record.
    /// </summary>
    public void create_data(string name)
    {
        record rec = new record();
        rec.Name = name;
        rec.Generations = 1;
        start_generation(rec);
        RecordsList.Add(rec);
        SetCurrentRecord(name);
    }

    /// <summary>
    /// Sets a record at the start of a child's life: a new child of a random sex, first round,
    /// starting stats, new friends and empty histories. The family line (name, generation, family
    /// bonuses, family record, parents) stays.
    /// </summary>
    public static void start_generation(record rec)
    {
        rec.playerSex = Random.Range(1, 3);
        rec.round_current = 1;
        rec.age = 0;
        rec.naodong_level = 1;
        rec.naodong_add_value = 1;
        rec.PotentialityRound = 10;
        rec.Potentiality = 10;
        rec.IQ_round = rec.family_IQ_round;
        rec.EQ_round = rec.family_EQ_round;
        rec.ImaginationRound = rec.family_ImaginationRound;
        rec.MemoryRound = rec.family_MemoryRound;
        rec.StaminationRound = rec.family_StaminationRound;
        rec.Iq = rec.Eq = rec.Imagination = rec.Memory = rec.Stamination = rec.Charm = rec.Confidence = 0;
        rec.Wisdom = rec.Face = rec.Pressure = rec.Parentdream = 0;
        rec.money = rec.round_money = rec.Shadow = rec.ideal = rec.gaokaotype = 0;
        rec.math = rec.chinese = rec.english = rec.Liberalarts = rec.science = 0;
        rec.candidateCount = rec.compositionCount = rec.starBigAwardCount = rec.lotteryCount = rec.lotteryRewardCount = 0;
        rec.lotteryNum = null;
        rec.lotteryRewardNum = null;
        rec.school = string.Empty;
        rec.self_name = rec.Name;
        rec.importSchool = false;
        rec.loverType = LoverType.Failed;
        rec.backgroundIndex = 0;
        rec.RewardTimes = 0;
        rec.CloseFriendNoCampany = 0;
        rec.CloseFriendSpecialEvent = false;
        rec.status = new List<int>();
        // A new child's friends: every friend of the table, at a random closeness.
        rec.FriendlistDictionary = new Dictionary<int, int>();
        foreach (int id in ReadXml.GetIDList("friend"))
            rec.FriendlistDictionary.Add(id, Random.Range(0, 100));
        if (rec.father_status == null)
            rec.father_status = new List<int>();
        rec.GirlsDictionary = new Dictionary<int, int>();
        rec.BoysDictionary = new Dictionary<int, BoyRecord>();
        rec.BoysEvents = new Dictionary<int, int>();
        rec.StoryeventList = new List<int>();
        rec.LearnedskillList = new List<int>();
        rec.UnlockskillList = new List<int>();
        rec.TaskList = new List<int>();
        rec.LearnedTrickList = new List<int>();
        rec.AlreadyIds = new List<int>();
        rec.LifeprocessList = new List<int>();
        rec.FacefightList = new List<int>();
        rec.BoughtList = new List<int>();
        rec.MyworkInts = new List<int>();
        rec.RecordcomedyInts = new List<int>();
        if (rec.RecordTrickDictionary == null)
            rec.RecordTrickDictionary = new Dictionary<int, bool>();
    }

    public void ChangeName(string oldName, string newName)
    {
        record rec = RecordsList.Find(r => r.Name == oldName);
        rec.Name = newName;
        save_data();
    }

    /// <summary>
    /// Makes the named save the current one and the most recent.
    /// </summary>
    public void SetCurrentRecord(string name)
    {
        foreach (record rec in RecordsList)
        {
            rec.isRecent = rec.Name == name;
            if (rec.isRecent)
                CurrentRecord = rec;
        }
        save_data();
    }

    public void DeleteRecord(string name)
    {
        RecordsList.RemoveAll(r => r.Name == name);
        if (CurrentRecord.Name == name)
            CurrentRecord = new record();
        save_data();
    }

    public bool IsBoy()
    {
        return CurrentRecord.playerSex != 2;
    }

    /// <summary>
    /// The parent at home is the child of the last generation: a father when that child was a son,
    /// and in the first generation.
    /// </summary>
    public bool IsFather()
    {
        FamilyRecord last = CurrentRecord.FamilyRecord.OrderBy(f => f.Key).Select(f => f.Value).LastOrDefault();
        return last == null || last.sex == 1;
    }
}
