using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The week's life processes: those the player can plan, the six planned for the week, and what
/// opened this week. Carrying out the plan turns the week and saves the game.
/// </summary>
public class lifeprocess_manager : MonoBehaviour
{
    public static lifeprocess_manager InstanceLifeprocessManager;

    /// <summary>
    /// Skills and tasks opened this week, announced when the week is carried out.
    /// </summary>
    public List<int> Skill_open_list = new List<int>();
    public List<int> Task_open_list = new List<int>();

    /// <summary>
    /// The six slots of the week's plan, by place; 0 is an empty slot.
    /// </summary>
    public int[] PlanLifeprocesses = new int[6];

    /// <summary>
    /// Amusements added since the planner's amuse tab was last opened.
    /// </summary>
    public int NewAmuse;

    List<lifeprocess> currentLifeprocesseslList;

    /// <summary>
    /// What the planner offers: the record's processes, or at a generation's start the rows of
    /// the lifeprocess table marked start.
    /// </summary>
    public List<lifeprocess> CurrentLifeprocesseslList
    {
        get
        {
            if (currentLifeprocesseslList == null)
            {
                List<int> processes = record_manager.InstanceManagerRecord.CurrentRecord.LifeprocessList;
                if (processes.Count == 0)
                    processes.AddRange(ReadXml.GetIDList("lifeprocess", "start", "1"));
                currentLifeprocesseslList = processes.Select(id => lifeprocess.create(id)).ToList();
            }
            return currentLifeprocesseslList;
        }
    }

    void Awake()
    {
        InstanceLifeprocessManager = this;
    }

    /// <summary>
    /// Makes a life process plannable from now on.
    /// </summary>
    public void Addprocess(int id)
    {
        // 0 is no process.
        if (id == 0 || CurrentLifeprocesseslList.Any(p => p.Id == id))
            return;
        lifeprocess process = lifeprocess.create(id);
        CurrentLifeprocesseslList.Add(process);
        record_manager.InstanceManagerRecord.CurrentRecord.LifeprocessList.Add(id);
        if (process.Type == 2)
            NewAmuse += 1;
    }

    /// <summary>
    /// Carries out the week's plan: each planned process applies its effect, the pressure and
    /// satisfaction bars shake when their values moved, the skills and tasks opened this week are
    /// announced, then the game is saved.
    /// </summary>
    public void RoundProcessBegin()
    {
        float pressure = player_data.Instance.Pressure;
        float parentdream = player_data.Instance.Parentdream;
        foreach (int id in PlanLifeprocesses)
        {
            if (id != 0)
                effect_data.Instance.Effect(ReadXml.GetData("lifeprocess", id).GetInt("effect"));
        }
        // Key "1" plays the satisfaction effect, any other the pressure effect.
        if (player_data.Instance.Parentdream != parentdream)
            MessageCenter.sendMessage(Message_type.parentdream_shake, new keyValueUpdate("1", null));
        if (player_data.Instance.Pressure != pressure)
            MessageCenter.sendMessage("pressure_shake", new keyValueUpdate("2", null));
        foreach (int id in Skill_open_list)
            TipsManager.instance.AddTips(ReadXml.GetString("Skill_LearnNew") + skill.create(id).name, 2);
        foreach (int id in Task_open_list)
            emailbox.InstanceEmailbox.Addemail(new task(id).name);
        Skill_open_list.Clear();
        Task_open_list.Clear();
        save();
    }

    /// <summary>
    /// Copies what the week's managers hold into the record, then writes the saves.
    /// </summary>
    void save()
    {
        record rec = record_manager.InstanceManagerRecord.CurrentRecord;
        rec.LifeprocessList = CurrentLifeprocesseslList.Select(p => p.Id).ToList();
        rec.RewardTimes = facereward_manager.InstanceFacerewardManager.RewardTimes;
        rec.AlreadyIds = new List<int>(facereward_manager.InstanceFacerewardManager.AlreadyIds);
        rec.StoryeventList = storyevent_manager.InstanceManager.MainDictionary.Keys.ToList();
        rec.GirlsDictionary = new Dictionary<int, int>(girlmanager.InstanceGirlmanager.GirlsDictionary);
        rec.LearnedskillList = skill_manager.InstanceManager.LearnedDictionary.Keys.ToList();
        rec.UnlockskillList = skill_manager.InstanceManager.UnlockDictionary.Keys.ToList();
        rec.TaskList = task_manager.InstancManager.TaskDictionary.Keys.ToList();
        rec.LearnedTrickList = trick_manager.InstanceManager.LearnedTricks.Keys.ToList();
        rec.BoughtList = new List<int>(shop.InstanceShop.BoughtList);
        if (!record_manager.InstanceManagerRecord.IsBoy())
        {
            rec.BoysDictionary = new Dictionary<int, BoyRecord>(BoysManager.Instance.BoysDictionary);
            rec.BoysEvents = new Dictionary<int, int>(BoysManager.Instance.BoysEvents);
            rec.CloseFriendNoCampany = BoysManager.Instance.CloseFriendNoCompany;
            rec.CloseFriendSpecialEvent = BoysManager.Instance.CloseFriendSpecialEvent;
        }
        record_manager.InstanceManagerRecord.save_data();
    }
}
