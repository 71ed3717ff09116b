/*
 * Builds the skill-tree window. init gathers the types of learned and unlocked skills that suit
 * the player's sex, creates one type button per type with a progress slider from value_percet, and
 * shows the first type. show_info lists the chosen type's known skills by name and pads the list
 * with "???" rows for the remaining eligible ones. Start runs init and opens a guide panel the
 * first time.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class panel_skilltree : MonoBehaviour {

	public GameObject item_type;
	public GameObject item_skilltree;


	public void init()
	{
        //缓存所有技能类型以及其下的技能名称
        //倘若技能列表不等于空
        List<string> list = new List<string>();
        // Types are gathered only when something is learned. With no learned skills the unlocked
        // dictionary is not read, and the fallback type 0 button is built below.
        if (skill_manager.InstanceManager.LearnedDictionary.Count != 0)
        {
            //建立所有技能List集合，包含"学会名字以及未解锁技能"
            //同时遍历两个字典，分别遍历技能Key值,寻找技能Type迭代到列表
            List<SerializableDictionary<int, skill>> s = new List<SerializableDictionary<int, skill>>();
            s.Add(skill_manager.InstanceManager.LearnedDictionary);
            s.Add(skill_manager.InstanceManager.UnlockDictionary);
            foreach (SerializableDictionary<int, skill> temp in s)
            {
                foreach (KeyValuePair<int, skill> t in temp)
                {
                    string data_key = ReadXml.GetData("skill", t.Key).GetString("type");
                    int sex = ReadXml.GetData("skill", t.Key).GetInt("sex");
                    // Type strings are deduplicated. A skill with sex 0 counts for everyone;
                    // otherwise it counts only when it matches the record's playerSex.
                    if (!list.Contains(data_key))
                    {
                        if (sex == 0 || sex == record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
                        {
                            list.Add(data_key);
                        }
                    }
                }
            }
        }
		//建立字符串数组list2获取类型的集合
		List<string> list2 = new List<string> ();
		//遍历全部类型，保证类型的顺序
		for (int i = 0; i < 100; i++) {
			// Scanning 0 to 99 sorts the types numerically: collected {"3", "1"} becomes ["1",
			// "3"], so type 1 is shown first. A type outside 0–99 is dropped.
			if (list.Contains (i.ToString ()))
				list2.Add (i.ToString ());
		}

		if (list2.Count != 0) {
			//为个列表的按钮添加命名同时添加显示
			foreach (string str in list2) {
				GameObject typeitem = Instantiate (item_type, transform.Find("Panel").Find("mask").Find("list").Find("grid").gameObject.transform.position, Quaternion.identity, transform.Find("Panel").Find("mask").Find("list").Find("grid").gameObject.transform);
				typeitem.name = str;
				typeitem.transform.Find ("Image").GetComponent<Image> ().sprite = Resources.Load ("UI/Main_ui/icon/" + ReadXml.GetData ("skill_type", int.Parse (str)).GetString ("image"), typeof(Sprite)) as Sprite;
				typeitem.transform.Find ("Text").GetComponent<Text> ().text = ReadXml.GetData ("skill_type", int.Parse (str)).GetString ("name");
				//添加进度条
				typeitem.transform.Find ("Slider").GetComponent<Slider>().value = value_percet(int.Parse (typeitem.name));
				// Each iteration has its own typeitem, so every button reopens the type stored in
				// its own name.
				typeitem.transform.GetComponent<Button> ().onClick.AddListener (() => {
					show_info (int.Parse (typeitem.name));
				});
			}
		} else {
			//添加孩童类型
			GameObject typeitem = Instantiate (item_type, transform.Find("Panel").Find("mask").Find("list").Find("grid").gameObject.transform.position, Quaternion.identity, transform.Find("Panel").Find("mask").Find("list").Find("grid").gameObject.transform);
			// With no learned types the window still offers type 0, so the list always has one
			// button.
			typeitem.name = 0.ToString ();
			typeitem.transform.Find ("Image").GetComponent<Image> ().sprite = Resources.Load ("UI/Main_ui/icon/" + ReadXml.GetData ("skill_type", 0).GetString ("image"), typeof(Sprite)) as Sprite;
			typeitem.transform.Find ("Text").GetComponent<Text> ().text = ReadXml.GetData ("skill_type", 0).GetString ("name");
			//添加进度条
			typeitem.transform.Find ("Slider").GetComponent<Slider>().value = value_percet(int.Parse (typeitem.name));
			typeitem.transform.GetComponent<Button> ().onClick.AddListener (() => {
				show_info (int.Parse (typeitem.name));
			});
		}

		if (list2.Count > 0) {
			show_info (int.Parse (list2 [0]));
		} else {
			show_info(0);
		}

		gameObject.transform.Find ("close").gameObject.GetComponent<Button> ().onClick.AddListener (() => {
			Destroy (gameObject);
		});

	}

	/// <summary>
	/// Returns the learned skills of the type divided by the XML skills of that type that suit the
	/// player's sex. For example, 2 learned out of 5 eligible gives 0.4.
	/// </summary>
	public float value_percet(int type)
	{
		int number = 0;
		int temp_number = 0;
		List<int> l = ReadXml.GetIDList ("skill", "type", type.ToString ());
		foreach (int id in l) {
			int sex = ReadXml.GetData ("skill", id).GetInt ("sex");
			if (sex == 0 || sex == record_manager.InstanceManagerRecord.CurrentRecord.playerSex) {
				temp_number++;
			}
		}
		//遍历已习得的技能初始化
		foreach (KeyValuePair<int,skill> kvp in skill_manager.InstanceManager.LearnedDictionary)
		{
			if (kvp.Value.type == type) {
				number++;
			}
		}
		//返回值
		return (number * 1.0f / temp_number);
	}


	public void show_info(int type)
	{
		XmlData xd = ReadXml.GetData ("skill_type", type);
		transform.Find("Panel/info/tyep").GetComponent<Text> ().text = xd.GetString ("name");
		transform.Find("Panel/info/Image").GetComponent<Image> ().sprite = Resources.Load ("UI/Main_ui/icon/" + xd.GetString("image"), typeof(Sprite)) as Sprite;
		transform.Find("Panel/info/desc").GetComponent<Text> ().text = xd.GetString ("desc");

		for(int i = 0;i<gameObject.transform.Find("Panel/info/mask/list/list").childCount;i++)
		{
			// Destroy takes effect at the end of the frame, so childCount stays fixed during the
			// loop and every old entry is removed.
			Destroy (gameObject.transform.Find("Panel/info/mask/list/list").GetChild(i).gameObject);
		}

		List<SerializableDictionary<int, skill>> s = new List<SerializableDictionary<int, skill>>();
		s.Add(skill_manager.InstanceManager.LearnedDictionary);
		s.Add(skill_manager.InstanceManager.UnlockDictionary);
		// Known entries come from both dictionaries without a sex filter, and each id is looked up
		// in the "skill" XML to get its type.
		foreach (SerializableDictionary<int, skill> temp in s)
		{
			foreach (KeyValuePair<int, skill> t in temp)
			{
				int type_skill = ReadXml.GetData ("skill", t.Key).GetInt("type");
				if (type_skill == type) {
					GameObject skillitem = Instantiate (item_skilltree, transform.Find("Panel/info/mask/list/list"));
					skillitem.transform.Find ("Text").gameObject.GetComponent<Text> ().text = ReadXml.GetData ("skill", t.Key).GetString ("name");
				}
			}
		}

        int number1 = 0;
        foreach (int id in ReadXml.GetIDList("skill", "type", type.ToString()))
        {
            int sex = ReadXml.GetData("skill", id).GetInt("sex");
            if (sex == 0 || sex == record_manager.InstanceManagerRecord.CurrentRecord.playerSex)
            {
                // Placeholders count the eligible skills of the type that are neither unlocked nor
                // learned. For example, 5 eligible with 2 known adds 3 "???" rows.
                if (!skill_manager.InstanceManager.UnlockDictionary.ContainsKey(id) && !skill_manager.InstanceManager.LearnedDictionary.ContainsKey(id))
                {
                    number1++;
                }
            }
        }
        if (number1 != 0)
        {
            for (int i = 0; i < number1; i++)
            {
                GameObject skillitem = Instantiate(item_skilltree, transform.Find("Panel/info/mask/list/list"));
                skillitem.transform.Find("Text").gameObject.GetComponent<Text>().text = "???";
            }
        }
	}

	/// <summary>
	/// Appends the names of unlocked skills of the type to the Skill_Study text with no separator.
	/// If none match, the text is unchanged and Skill_NoStudy is returned instead.
	/// </summary>
	public string get_unlockskill(int type)
	{
		string ret=ReadXml.GetString("Skill_Study");
		foreach (KeyValuePair<int,skill> kvp in skill_manager.InstanceManager.UnlockDictionary)
		{
			if (ReadXml.GetData("skill",kvp.Key).GetInt("type")==type) {
				ret = ret + ReadXml.GetData("skill",kvp.Key).GetString("name");
			
			}
		}
		if (ret == ReadXml.GetString("Skill_Study")) {
		

			ret = ReadXml.GetString("Skill_NoStudy");
		} 

		return ret;
	}

	// Use this for initialization
	void Start () {
		init ();

		// Id 101 in RecordcomedyInts marks that the skill-tree guide was shown, so the guide opens
		// only on the first visit for this record.
		if (!record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains (101)) {
			record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add (101);
			print (101);
			guide_manager.InstanceGuideManager.start_normal_panel ((GameObject)Resources.Load ("UIpanel/Panel_guide_skilltree"));
		}
	}

	// Update is called once per frame
	void Update () {

	}
}
