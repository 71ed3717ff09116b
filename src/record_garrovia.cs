/*
 * Serializable save record that holds one playthrough's player, family, school, relationship,
 * lottery and progress data as public fields. Name identifies a save to the record manager and the
 * save panels, and an empty Name makes the list offer renaming. The two properties create their
 * collections on first read, so callers never get null.
 */
using System;
using System.Collections.Generic;

public enum LoverType { A, B, C, Failed, Classmate, BlindDate }
[Serializable]
public class record
{
    public float naodong_add_value;
    public string self_name;
    public string school;
    /// <summary>
    /// Set true by the naming panel on a record created there.
    /// </summary>
    public bool is_restart = false;
    public bool importSchool;
    /// <summary>
    /// A fresh record starts at Failed until it is changed.
    /// </summary>
    public LoverType loverType = LoverType.Failed;
    /// <summary>
    /// Shows the recent marker on this save's list slot.
    /// </summary>
    public bool isRecent;
    public List<int> status;
    public int Id;
    public int Rank;
    /// <summary>
    /// Lookup key for switching, deleting and renaming saves; the naming panel's check keeps names
    /// unique.
    /// </summary>
    public string Name;//存档名
    public int playerSex;
    public int backgroundIndex;
    public Dictionary<int, int> FriendlistDictionary;
    public string father_name;
    public string mother_name;
    public int father_job;
    public int mother_id;
    public int father_id;
    public List<int> father_status;

    /// <summary>
    /// Shown with age on the list slot, and in the details panel.
    /// </summary>
    public int Generations;
    public int PotentialityRound;
    public float IQ_round;
    public float EQ_round;
    public float ImaginationRound;
    public float MemoryRound;
    public float StaminationRound;


    /// <summary>
    /// The five family_ values fill the attribute lines of the details panel.
    /// </summary>
    public float family_IQ_round;
    public float family_EQ_round;
    public float family_ImaginationRound;
    public float family_MemoryRound;
    public float family_StaminationRound;
    public int round_current;
    public int age;
    public int naodong_level;
    public float Pressure;
    public float Parentdream;
    public int Shadow;
    public int ideal;
    public float Face;
    public int money;
    public int round_money;
    public int math;
    public int chinese;
    public int english;
    public int Liberalarts;
    public int science;
    public int gaokaotype;
    public float Iq;
    public float Eq;
    public float Imagination;
    public float Memory;
    public float Stamination;
    public float Charm;
    public float Confidence;
    public float Potentiality;
    public float Wisdom;

    public Dictionary<int, int> GirlsDictionary;
    public Dictionary<int, BoyRecord> BoysDictionary;
    public Dictionary<int, int> BoysEvents;// key与boysDictionary相同 值代表所绑定的第几个任务节点

    public int CloseFriendNoCampany;
    public bool CloseFriendSpecialEvent;

    public int[] lotteryNum;
    public int[] lotteryRewardNum;
    public int lotteryCount;

    public List<int> StoryeventList;
    public List<int> LearnedskillList;
    public List<int> UnlockskillList;
    public List<int> TaskList;
    public List<int> LearnedTrickList;
    public List<int> AlreadyIds;
    public int RewardTimes;
    public List<int> LifeprocessList;
    public List<int> FacefightList;
    public List<int> NatureList;
    public List<int> WorksList;//记录作品
    public List<int> BoughtList;
    public List<int> MyworkInts;
    public List<int> RecordcomedyInts;
    private List<int> specialComedyInts;
    /// <summary>
    /// Creates an empty list on first read if none was set, so the getter never returns null;
    /// setting null brings the lazy creation back on the next read.
    /// </summary>
    public List<int> SpecialComedyInts { get
        {
            if (specialComedyInts == null)
                specialComedyInts = new List<int>();
            return specialComedyInts;
        }
        set { specialComedyInts = value; }
    }

    /// <summary>
    /// Its count over all trick IDs gives the completion rate on the details panel.
    /// </summary>
    public Dictionary<int, bool> RecordTrickDictionary;

    private Dictionary<int, FamilyRecord> familyRecord;
    /// <summary>
    /// Same lazy creation as SpecialComedyInts.
    /// </summary>
    public Dictionary<int, FamilyRecord> FamilyRecord
    {
        get {
            if (familyRecord == null)
                familyRecord = new Dictionary<int, FamilyRecord>();
            return familyRecord; }
        set { familyRecord = value; }
    }

    public int starBigAwardCount;
    public int candidateCount;
    public int lotteryRewardCount;
    public int compositionCount;
}
