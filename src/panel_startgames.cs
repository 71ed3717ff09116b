/*
 * Shows one save's name, generation, family attributes and trick completion, and offers start,
 * restart and delete. refresh_data must run before the panel is used, because begin and delete
 * read the record it stores. Closing or deleting decides whether the save list is shown again,
 * rebuilt or removed. That choice depends on whether a list panel was handed in and on how many
 * records remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class panel_startgames : MonoBehaviour
{
	public GameObject RestartGameObject;
	public List<int> AlltrickInts;
	Text saveName;
	private record rec;
	private GameObject recordPanel;
	public void refresh_data(record rec, GameObject recordPanel = null)
	{
		this.recordPanel = recordPanel;
		this.rec = rec;
		saveName.text = rec.Name;
		// An unnamed save shows the default name text.
		if (saveName.text == string.Empty)
			saveName.text = ReadXml.GetString("InitName");
		transform.Find("generation").GetComponent<Text>().text = string.Format(ReadXml.GetString("FamilyRecord_Generation"), rec.Generations.ToString());
		transform.Find("properties").GetComponent<Text>().text =
			" " + ReadXml.GetString("RoundIQ") + "    ：" + rec.family_IQ_round.ToString() + "\n " +
			 ReadXml.GetString("RoundEQ") + "    ：" + rec.family_EQ_round.ToString() + "\n " +
			 ReadXml.GetString("RoundStamination") + "    ：" + rec.family_StaminationRound.ToString() + "\n " +
			 ReadXml.GetString("RoundImagination") + "：" + rec.family_ImaginationRound.ToString() + "\n " +
			 ReadXml.GetString("RoundMemory") + "：" + rec.family_MemoryRound.ToString();
		AlltrickInts = ReadXml.GetIDList("trick");
		// The percent is 100 × unlocked ÷ all trick IDs in float math, rounded to two places: 3 of
		// 8 gives "37.5% (3/8)".
		transform.Find("trick_rate").GetComponent<Text>().text = (System.Math.Round(100.0f * rec.RecordTrickDictionary.Count / AlltrickInts.Count, 2) + "% (" + rec.RecordTrickDictionary.Count + "/" + AlltrickInts.Count + ")");
	}

	public void restart()
	{
		Instantiate(RestartGameObject, transform.parent.parent.position, Quaternion.identity, transform.parent.parent);
		Destroy(gameObject);
	}

	public void begin()
	{
		// The record must be made current before the game begins.
		record_manager.InstanceManagerRecord.SetCurrentRecord(rec.Name);
		global_data.InstanceGlobalData.GameBegin();
	}

	private void DeleteRecord(GameObject go)
	{
		//删除记录
		CheckString check = new CheckString(ReadXml.GetString("Record_Delete"), string.Empty, ReadXml.GetString("Delete"), ReadXml.GetString("Cancel"));
		EventTriggerListener.VoidDelegate confirm = (GameObject go1) =>
		{
			record_manager.InstanceManagerRecord.DeleteRecord(rec.Name);
			Destroy(go1.transform.parent.gameObject);
			Destroy(gameObject);
			if (recordPanel != null)
			{
				Destroy(recordPanel);
			}
			// A new list panel is built so the deleted save no longer appears; Destroy is deferred
			// to the end of the frame, so this line still runs.
			recordPanel = Instantiate(Resources.Load("UI/Main_ui/Panel_RecordList"), UIManager.instance.Canvas_transform) as GameObject;
		};
		EventTriggerListener.VoidDelegate cancel = (GameObject go2) =>
		{
			Destroy(go2.transform.parent.gameObject);
		};
		UIManager.instance.ShowCheckPanel(check, confirm, cancel);
	}
	void Awake()
	{
		// Cached in Awake because refresh_data is called right after Instantiate, before Start
		// runs.
		saveName = transform.Find("name").GetComponent<Text>();
		EventTriggerListener.Get(transform.Find("Button_DeleteRecord").gameObject).onClick = DeleteRecord;
	}
	void Start()
	{
		transform.Find("Button_close").gameObject.GetComponent<Button>().onClick.AddListener(() =>
		{
			Close();
		});
		lib_ui.open_panel(this.gameObject);
	}
	void Close()
	{
		if (recordPanel != null)
		{
			// The hidden list is shown again only while records remain; otherwise it is destroyed.
			if(record_manager.InstanceManagerRecord.RecordsList.Count>0)
			recordPanel.SetActive(true);
			else
            {
				Destroy(recordPanel);
            }
		}
		else if (record_manager.InstanceManagerRecord.RecordsList.Count > 0)
			Instantiate(Resources.Load("UI/Main_ui/Panel_RecordList"), UIManager.instance.Canvas_transform);

		Destroy(gameObject);
	}
	void OnDestroy()
	{
		print("private void OnDestroy()");
	}
}
