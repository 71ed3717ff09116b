using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The week's life processes: those the player can plan, and what opened this week.
/// </summary>
public class lifeprocess_manager : MonoBehaviour
{
    public static lifeprocess_manager InstanceLifeprocessManager;

    /// <summary>
    /// Skills and tasks opened this week, announced when the week is carried out.
    /// </summary>
    public List<int> Skill_open_list = new List<int>();
    public List<int> Task_open_list = new List<int>();

    void Awake()
    {
        InstanceLifeprocessManager = this;
    }

    /// <summary>
    /// Makes a life process plannable from now on.
    /// </summary>
    public void Addprocess(int id)
    {
        List<int> processes = record_manager.InstanceManagerRecord.CurrentRecord.LifeprocessList;
        if (!processes.Contains(id))
            processes.Add(id);
    }
}
