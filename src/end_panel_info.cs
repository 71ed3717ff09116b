using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The ending panel that ending_manager.makeending opens over the main screen: the exam score, the
/// university and the job the child grew into. Its button goes on to the blind date.
/// </summary>
public class end_panel_info : MonoBehaviour
{
    public GameObject BlinddateGameObject;

    void Start()
    {
        ending end = ending_manager.IsntanceEndingManager.resultfinal;
        transform.Find("score").GetComponent<Text>().text = string.Format(ReadXml.GetString("End_Score"), PlayerPrefs.GetInt("gaokao_score"));
        transform.Find("university").GetComponent<Text>().text = PlayerPrefs.GetString("university_name");
        transform.Find("job").GetComponent<Text>().text = end.job;
        transform.Find("graph").GetComponent<Image>().sprite = Resources.Load<Sprite>("graph/" + end.graph);
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            Instantiate(BlinddateGameObject, UIManager.instance.Canvas_transform);
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Closes the generation in the record: the child's entry goes into the family record, the
    /// child becomes the parent at home, and the next child's life starts on the same save. A
    /// negative gaokao_score (the bad ending) marks a child who left home without a university.
    /// </summary>
    public static void reset_record()
    {
        record rec = record_manager.InstanceManagerRecord.CurrentRecord;
        ending end = ending_manager.IsntanceEndingManager.resultfinal;
        bool son = record_manager.InstanceManagerRecord.IsBoy();

        FamilyRecord family = new FamilyRecord();
        family.name = rec.self_name;
        family.sex = rec.playerSex;
        family.gaokaoScore = PlayerPrefs.GetInt("gaokao_score");
        family.school = family.gaokaoScore < 0 ? string.Empty : PlayerPrefs.GetString("university_name");
        family.job = end.job;
        family.loverType = rec.loverType;
        family.relationshipCount = son ? girlmanager.InstanceGirlmanager.GirlsDictionary.Values.Count(v => v > 0)
                                       : BoysManager.Instance.BoysDictionary.Values.Count(b => b.loving > 0);
        family.candidateCount = rec.candidateCount;
        family.compositionCount = rec.compositionCount;
        family.starBigAwardCount = rec.starBigAwardCount;
        family.lotteryRewardCount = rec.lotteryRewardCount;
        rec.FamilyRecord[rec.Generations] = family;

        rec.father_name = son ? rec.self_name : string.Empty;
        rec.mother_name = son ? string.Empty : rec.self_name;
        rec.father_job = end.jobId;
        rec.father_status = new List<int>(rec.status);
        rec.Generations++;
        record_manager.start_generation(rec);
        record_manager.InstanceManagerRecord.save_data();
    }

    /// <summary>
    /// Back to the title screen, where the next generation can be started.
    /// </summary>
    public static void generation_start()
    {
        SceneManager.LoadScene("main_menu");
    }
}
