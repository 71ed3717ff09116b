/*
 * Settles the end of a life. ending holds one row of the ending table and tests its requirements
 * against learned skills and player stats. ending_manager.makeending first runs gaokao, which
 * computes and saves an exam score and university. It then collects every ending whose
 * requirements pass, preferring those whose type matches the player's ideal, and takes the highest
 * id. The result is saved to PlayerPrefs, reported to analytics and added to the family round
 * totals, and the end panel is shown. endstart reads the saved ending id back when its scene
 * starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class ending : MonoBehaviour
{
    public int id;
    public string name;
    public int rank;
    public int contain_skill1;
    public int contain_skill2;
    public int contain_skill3;
    public int min_IQ;
    public int min_EQ;
    public int min_imagination;
    public int min_memory;
    public int min_stamination;
    public int min_charm;
    public int min_confidence;
    public string job;
    public int IQ_round;
    public int EQ_round;
    public int imagination_round;
    public int memory_round;
    public int stamination_round;
    public int dialogue;
    public string graph;
    public int min_score;
    public int jobId;
    public int type;
    public int idealid;
    /// <summary>
    /// Fills every column except idealid, which stays 0.
    /// </summary>
    public static ending create(int id)
    {
        ending result = new ending();
        XmlData data = ReadXml.GetData("ending", id);

        result.id = id;
        result.name = data.GetString("name");
        result.rank = data.GetInt("rank");
        result.contain_skill1 = data.GetInt("contain_skill1");
        result.contain_skill2 = data.GetInt("contain_skill2");
        result.contain_skill3 = data.GetInt("contain_skill3");
        result.min_IQ = data.GetInt("min_IQ");
        result.min_EQ = data.GetInt("min_EQ");
        result.min_imagination = data.GetInt("min_imagination");
        result.min_memory = data.GetInt("min_memory");
        result.min_stamination = data.GetInt("min_stamination");
        result.min_charm = data.GetInt("min_charm");
        result.min_confidence = data.GetInt("min_confidence");
        // job is read from the name column, so it equals name; makeending saves this string under
        // the job key.
        result.job = data.GetString("name");
        result.IQ_round = data.GetInt("IQ_round");
        result.EQ_round = data.GetInt("EQ_round");
        result.imagination_round = data.GetInt("imagination_round");
        result.memory_round = data.GetInt("memory_round");
        result.stamination_round = data.GetInt("stamination_round");
        result.dialogue = data.GetInt("dialogue");
        result.graph = data.GetString("graph");
        result.min_score = data.GetInt("min_score");
        result.jobId = data.GetInt("job_id");
        result.type = data.GetInt("type");
        return result;
    }
    /// <summary>
    /// Each skill slot set to 0 means no skill is needed. All seven stats must reach their
    /// minimums. Unlike is_condition_id, sex and exam score are not checked.
    /// </summary>
    public bool is_condition()
    {
        if (contain_skill1 == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(contain_skill1))
        {
            if (contain_skill2 == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(contain_skill2))
            {
                if (contain_skill3 == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(contain_skill3))
                {
                    if (player_data.Instance.Iq >= min_IQ && player_data.Instance.Eq >= min_EQ && player_data.Instance.Imagination >= min_imagination
                       && player_data.Instance.Memory >= min_memory && player_data.Instance.Stamination >= min_stamination && player_data.Instance.Charm >= min_charm
                       && player_data.Instance.Confidence >= min_confidence)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Reads the row directly instead of building an ending. It also checks sex (0 means any) and
    /// the exam score saved by gaokao. With is_ideal, the row's type must also equal the player's
    /// ideal.
    /// </summary>
    public static bool is_condition_id(int id, bool is_ideal)
    {
        XmlData data = ReadXml.GetData("ending", id);

        int p_min_IQ = data.GetInt("min_IQ");
        int p_min_EQ = data.GetInt("min_EQ");
        int p_min_imagination = data.GetInt("min_imagination");
        int p_min_memory = data.GetInt("min_memory");
        int p_min_stamination = data.GetInt("min_stamination");
        int p_min_charm = data.GetInt("min_charm");
        int p_min_confidence = data.GetInt("min_confidence");
        int p_min_score = data.GetInt("min_score");

        if (data.GetInt("contain_skill1") == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(data.GetInt("contain_skill1")))
        {
            if (data.GetInt("contain_skill2") == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(data.GetInt("contain_skill2")))
            {
                if (data.GetInt("contain_skill3") == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(data.GetInt("contain_skill3")))
                {
                    if (data.GetInt("sex") == 0 || data.GetInt("sex") == record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
                    {
                        if (player_data.Instance.Iq >= p_min_IQ && player_data.Instance.Eq >= p_min_EQ && player_data.Instance.Imagination >= p_min_imagination
                       && player_data.Instance.Memory >= p_min_memory && player_data.Instance.Stamination >= p_min_stamination && player_data.Instance.Charm >= p_min_charm
                       && player_data.Instance.Confidence >= p_min_confidence && PlayerPrefs.GetInt("gaokao_score") >= p_min_score)
                        {
                            if (is_ideal)
                            {
                                if (player_data.Instance.ideal == data.GetInt("type"))
                                {
                                    return true;
                                }
                            }
                            else
                                return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
public class ending_manager : MonoBehaviour
{
    public static ending_manager IsntanceEndingManager;
    public List<int> EndingList;
    public List<int> IdList;
    public List<int> ResultList;
    public List<int> idealresultList;
    public ending resultfinal;
    public void makeending()
    {
        EndingList = new List<int>();
        ResultList = new List<int>();
        idealresultList = new List<int>();
        IdList = ReadXml.GetIDList("ending");
        // Ending 1 is the default until a real choice overwrites it below.
        resultfinal = ending.create (1);
        // Must come before the loop, because is_condition_id compares against the score gaokao
        // saves.
        gaokao();
        foreach (int id in IdList)
        {
            EndingList.Add(id);
        }
        foreach (int i in EndingList)
        {
            if (ending.is_condition_id(i, false))
            {
                ResultList.Add(i);
            }
            //加理想职业
            if (ending.is_condition_id(i, true))
            {
                idealresultList.Add(i);
            }
        }
        // When any qualifying ending matches the ideal, only those endings are considered.
        if (idealresultList.Count > 0)
        {
            ResultList = idealresultList;
        }
        audio_manager.InstanceAudioManager.PlayBGM("end",false);
        List<int> reslutfinalTemp = new List<int>();
        // Because of the filtering above, this list ends up holding exactly the ideal matches when
        // any exist, and it is empty otherwise.
        foreach (int i in ResultList)
        {
           
            if (ReadXml.GetData("ending", i).GetInt("type") == player_data.Instance.ideal)
            {
                reslutfinalTemp.Add(i);           
            }
        }
        if (reslutfinalTemp.Count == 0)
        {
            // Descending order puts the largest id first; the second key has no effect on distinct
            // ints. For [4, 9, 12], ending 12 is chosen. An empty list makes the [0] index throw.
            var sortedItems = from item in ResultList
                              orderby item descending, item
                              select item;
            resultfinal = ending.create(sortedItems.ToList()[0]);
        }
        else
        {
            var sortedItems = from item in reslutfinalTemp
                              orderby item descending, item
                              select item;
            resultfinal = ending.create(sortedItems.ToList()[0]);
        }
        // endstart reads this id back in its Start.
        PlayerPrefs.SetInt("result_ending", resultfinal.id);
        PlayerPrefs.SetString("job", resultfinal.job);
        // The job reached is marked on the career map.
        JobManager.Instance.AddJob(resultfinal);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.AchievementJob + resultfinal.id);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.AchievementNaodongLevel + player_data.Instance.naodong_level);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.EndIQ + player_data.Instance.Generations + ":" +player_data.Instance.Iq);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.EndEQ + player_data.Instance.Generations + ":" + player_data.Instance.Eq);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.EndStamination + player_data.Instance.Generations + ":" + player_data.Instance.Stamination);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.EndMemory + player_data.Instance.Generations + ":" + player_data.Instance.Memory);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.EndImagine + player_data.Instance.Generations + ":" + player_data.Instance.Imagination);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.EndCharm + player_data.Instance.Generations + ":" + player_data.Instance.Charm);
        XmlData data = ReadXml.GetData("ending", resultfinal.id);
        // Each round value of the chosen ending row is added as a float to the family totals in
        // the current record.
        record_manager.InstanceManagerRecord.CurrentRecord.family_IQ_round += data.GetFloat("IQ_round");
        record_manager.InstanceManagerRecord.CurrentRecord.family_EQ_round += data.GetFloat("EQ_round");
        record_manager.InstanceManagerRecord.CurrentRecord.family_ImaginationRound += data.GetFloat("imagination_round");
        record_manager.InstanceManagerRecord.CurrentRecord.family_MemoryRound += data.GetFloat("memory_round");
        record_manager.InstanceManagerRecord.CurrentRecord.family_StaminationRound += data.GetFloat("stamination_round");
        print("current generation:" + record_manager.InstanceManagerRecord.CurrentRecord.Generations);
        GameObject endpanel = (GameObject)Instantiate(Resources.Load("UIpanel/Panel_end_info"),
                                                                week_player.instance.gameObject.transform.position,
                                                                Quaternion.identity,
                                                                week_player.instance.gameObject.transform);
    }
    /// <summary>
    /// Uses ending 1 without any condition checks or gaokao, and shows the bad-end panel instead.
    /// </summary>
    public void make_badend()
    {
        resultfinal = ending.create(1);
        GameObject badendpanel = (GameObject)Instantiate(Resources.Load("UIpanel/Panel_end_info_bad"),
                                                        week_player.instance.gameObject.transform.position,
                                                        Quaternion.identity,
                                                        week_player.instance.gameObject.transform);
    }
    /// <summary>
    /// Caps math, English and Chinese at 150 each and science and liberal arts at 300 each. It adds
    /// half of the latter pair, scales the total by a random 0.9 to 1.1 and caps it at 750.
    /// </summary>
    public void gaokao()
    {
        int _liberalarts,_science,_math,_english,_chinese,_res = 50;
        _math = Mathf.Min(150,Mathf.CeilToInt(player_data.Instance.math));
        _english = Mathf.Min(150, Mathf.CeilToInt(player_data.Instance.english));
        _chinese = Mathf.Min(150, Mathf.CeilToInt(player_data.Instance.chinese));
        _liberalarts = Mathf.Min(300, Mathf.CeilToInt(player_data.Instance.Liberalarts));
        _science= Mathf.Min(300, Mathf.CeilToInt(player_data.Instance.science));
        // Both branches compute the same total.
        if (player_data.Instance.gaokaotype == 1)
        {
            // The halving is integer division, so CeilToInt has nothing to round: 301 / 2 gives
            // 150. With 120 + 110 + 100 + (250 + 200) / 2, the total is 555.
            _res = _math + _english + _chinese + Mathf.CeilToInt((_science + _liberalarts) / 2);
        }
        else
        {
            _res = _math + _english + _chinese + Mathf.CeilToInt((_science + _liberalarts) / 2);
        }
        // 555 scales to somewhere from 499.5 to 610.5, is rounded up, and stays at most 750.
        _res = Mathf.Min(750, Mathf.CeilToInt(Random.Range(0.9f, 1.1f) * _res));       
        PlayerPrefs.SetInt("gaokao_score", _res);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.AchievementScore + _res);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(begin_analytic.AchievementGeneration + player_data.Instance.Generations);
        print("gaokao:" + _res); 
        string unname=string.Empty;
        List<int> _university = new List<int>();
        // Scans university ids 1 to 312 and keeps every one whose required score is at or below
        // the result.
        for (int i=1;i<313;i++)
        {
            int uname_score = ReadXml.GetData("university", i).GetInt("score");
            if (uname_score<=_res)
            {
                _university.Add(i);
            }
        }
        // Takes the lowest qualifying id. If no university qualifies, Min on the empty list
        // throws.
        unname= ReadXml.GetData("university", _university.Min()).GetString("name");
        print("univ"+unname);
        PlayerPrefs.SetString("university_name", unname);
    }
    void Start()
    {
        if (IsntanceEndingManager == null)
            IsntanceEndingManager = this;
    }
    private void Update()
    {
        
    }

}
/// <summary>
/// Loads the ending id saved by makeending when its scene starts.
/// </summary>
public class endstart : MonoBehaviour
{
    public bool is_open_ending;
    public int resultending;
    void Start()
    {
        is_open_ending = false;
        print(PlayerPrefs.GetInt("result_ending"));
        resultending = PlayerPrefs.GetInt("result_ending");   
    }
    void Update()
    {
        
    }
}
