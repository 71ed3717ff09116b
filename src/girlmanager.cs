/*
 * Holds a map from girl id to an int value (commented as a gift id). Start registers the
 * singleton, then either builds the map from the "girl" table with every value 0 when the saved
 * record has none, or copies the saved entries. choose returns gift ids drawn from the "girl_gift"
 * table.
 */
using System.Collections.Generic;
using UnityEngine;

public class girlmanager : MonoBehaviour
{

    private static girlmanager instanceGirlmanager;
    /// <summary>
    /// Falls back to the scene's instance when nothing is assigned yet (null while the scene has
    /// none); Start assigns it too.
    /// </summary>
    public static girlmanager InstanceGirlmanager { get { if (instanceGirlmanager == null) { return (instanceGirlmanager = FindObjectOfType<girlmanager>()); }  else { return instanceGirlmanager; } } set => instanceGirlmanager = value; }
    //girlid gift_id
    public Dictionary<int, int> girlsDictionary;
    public Dictionary<int, int> GirlsDictionary { get => girlsDictionary; set => girlsDictionary = value; }
    public GameObject PanelGameObject;
    // Use this for initialization
    void Start()
    {
        InstanceGirlmanager = this;
        // An empty saved map calls init; otherwise the entries are copied into a new dictionary,
        // so later changes do not alter the record's own map.
        if (record_manager.InstanceManagerRecord.CurrentRecord.GirlsDictionary.Count == 0)
        {
            init();
        }
        else
        {
            GirlsDictionary = new Dictionary<int, int>();
            foreach (KeyValuePair<int ,int> kvp in record_manager.InstanceManagerRecord.CurrentRecord.GirlsDictionary)
            {
                // Goes through InstanceGirlmanager, which points to this object since the
                // assignment above.
                InstanceGirlmanager.GirlsDictionary.Add(kvp.Key, kvp.Value);
            }
        }
    }
    public int alertness;
    public void init()
    {
        girlsDictionary = new Dictionary<int,int>();
        List<int> girlIdList = ReadXml.GetIDList("girl", null, null);
        for (int i = 0; i < girlIdList.Count; i++)
        {
            GirlsDictionary.Add(girlIdList[i], 0);
        }
        // alertness is reset only here; the copy branch in Start leaves it as it was.
        alertness = 0;
    }

    /// 随机挑选礼物
    public List<int> choose()
    {
        List<int> this_gifts_list = new List<int>();
        //挑选两个不重复的好感度礼物
        while (this_gifts_list.Count < 2)
        {
            int index = UnityEngine.Random.Range(0, ReadXml.GetIDList("girl_gift", "type", 0.ToString()).Count);
            if (!this_gifts_list.Contains(ReadXml.GetIDList("girl_gift", "type", 0.ToString())[index]))
            {
                this_gifts_list.Add(ReadXml.GetIDList("girl_gift", "type", 0.ToString())[index]);
            }
        }
       int index1 =  UnityEngine.Random.Range(0, ReadXml.GetIDList("girl_gift", "type", 1.ToString()).Count);
       this_gifts_list.Add(ReadXml.GetIDList("girl_gift", "type", 1.ToString())[index1]);
        return this_gifts_list;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
