using UnityEngine;
using System.Collections.Generic;

public class ideal : MonoBehaviour {
    //惊艳类型
    List<int> ideal_type;
    // Use this for initialization

    /// <summary>
    /// 遍历已有技能 enum  skill_type{
    // 1 严谨 2 灵感 3 社交 4 技巧 5 招式
    //}  
    /// </summary>
    public List<int> learn_ideal()
    {
        // Collects each distinct type among learned skills, in first-seen order.
        ideal_type = new List<int>();
        foreach(KeyValuePair<int ,skill> skill in skill_manager.InstanceManager.LearnedDictionary)
        {
            int type = ReadXml.GetData("skill", skill.Key).GetInt("type");
            if (!ideal_type.Contains(type))
            {
                ideal_type.Add(type);
            }
        }
        return ideal_type;

    }
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
