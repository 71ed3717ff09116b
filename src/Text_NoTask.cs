using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 任务为空
/// </summary>
public class Text_NoTask : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// Checked once in Start, so the label does not follow later task changes.
		if (task_manager.InstancManager.TaskDictionary.Count == 0)
		{
			GetComponent<Text>().enabled = true;
		}
		else
		{
            GetComponent<Text>().enabled = false;

        }

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
