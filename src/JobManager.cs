/*
 * Builds the job map from the "ending" table and the saved list of obtained job ids. Rows that are
 * not hidden are grouped by type, ordered by type key and then by rank. An entry starts as Get if
 * its job_id was saved and as Lock otherwise; SetShowType then turns locked entries ranked at or
 * below the highest obtained rank into Unlock. The Instance getter calls LoadJob on every access,
 * so each access rebuilds the dictionary from the save file and the table.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class JobInfo
{
    public int id;
    public int rank;
    public string name;
    public JobShowType showType;

    public JobInfo(int id, int rank, string name, JobShowType type)
    {
        this.id = id;
        this.rank = rank;
        this.name = name;
        this.showType = type;
    }
}

public class JobManager
{
    private static JobManager instance;
    public static JobManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new JobManager();
            }
            // Runs on each access, not only on creation, so JobInfo objects from an earlier access
            // are replaced by freshly loaded ones.
            instance.LoadJob();
            return instance;
        }
    }

    public Dictionary<int, List<JobInfo>> JobDictionary { get; private set; }

    
    private List<int> GetJobs;
    private string savePath;

    private XmlList xmlList;

    public void LoadJob()
    {
        GetJobs = new List<int>();
        JobDictionary = new Dictionary<int, List<JobInfo>>();

        /***读取已获得的job***/
        savePath = Application.persistentDataPath + DEF.PATH_SAVE_JOB_MAP;
        // On the first run an empty list is written, so the save file exists from then on.
        if (File.Exists(savePath))
        {
            GetJobs = (List<int>)IOHelper.GetData(savePath, typeof(List<int>));
        }
        else
        {
            IOHelper.SetData(savePath, GetJobs);
        }

        /***获取结局表***/
        xmlList = ReadXml.GetList("ending");
        foreach (var kvp in xmlList.value)
        {
            if (kvp.Value.GetInt("hide") == 1)
                continue;

            int type = kvp.Value.GetInt("type");
            int jobId = kvp.Value.GetInt("job_id");

            // The entry's id is the table key, while Get or Lock is decided by the job_id column.
            JobShowType showType = GetJobs.Contains(jobId) ? JobShowType.Get : JobShowType.Lock;

            JobInfo newJob = new JobInfo(
                kvp.Key,
                kvp.Value.GetInt("rank"),
                kvp.Value.GetString("name"),
                showType
                );

            if (!JobDictionary.ContainsKey(type))
            {
                JobDictionary[type] = new List<JobInfo>();
            }
            JobDictionary[type].Add(newJob);
        }

        JobDictionary = JobDictionary.OrderBy(p => p.Key).ToDictionary(p => p.Key, p => p.Value);

        foreach (var kvp in JobDictionary)
        {
            kvp.Value.Sort((a, b) => {
                return a.rank.CompareTo(b.rank);
            });
            SetShowType(kvp.Key);
        }
    }

    /// <summary>
    /// Walks from the highest rank down to the first Get entry and takes its rank as topRank, then
    /// turns every Lock with a rank at or below it into Unlock. Ranks 1 to 4 with only 3 obtained
    /// give topRank 3: ranks 1 and 2 unlock and 4 stays locked. Without a Get, topRank stays 0. The
    /// list must be sorted by rank and the key must exist.
    /// </summary>
    public void SetShowType(int jobType)
    {
        int topRank = 0;

        List<JobInfo> li = JobDictionary[jobType];
        for (int i = li.Count - 1; i >= 0; i--)
        {
            if (li[i].showType == JobShowType.Get && topRank == 0)
            {
                topRank = li[i].rank;
                break;
            }
        }

        for (int i = li.Count - 1; i >= 0; i--)
        {
            if (li[i].rank <= topRank && li[i].showType == JobShowType.Lock)
            {
                li[i].showType = JobShowType.Unlock;
            }
        }
    }

    /// <summary>
    /// Duplicate ids return early. The entry itself becomes Get only on the next LoadJob, which the
    /// next Instance access performs.
    /// </summary>
    public void AddJob(ending end)
    {
        if (GetJobs.Contains(end.jobId))
            return;
        
        GetJobs.Add(end.jobId);
        SetShowType(end.type);
        IOHelper.SetData(savePath, GetJobs);
    }
}
