/*
 * Replaces this face-fight marker with a panel_fight_choose: the panel is created at the
 * grandparent's position and under it, then named after, tagged with and initialised with the
 * given id. The marker is removed from action_manager's lists and from the current record by
 * facefight_id, then destroyed. On the face-fight opening round of the first generation a chat
 * starts once and the guide flag is set.
 */
using UnityEngine;

public class facefight : MonoBehaviour {
    public int facefight_id;
    public GameObject Panel_choose;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void create_choose_panel(int id)
    {
        GameObject newGameObject = Instantiate(Panel_choose, this.gameObject.transform.parent.transform.parent.transform.position, Quaternion.identity, this.gameObject.transform.parent.transform.parent.transform);
        newGameObject.name = id.ToString();
        newGameObject.GetComponent<panel_fight_choose>().facefight_id = id;
        newGameObject.GetComponent<panel_fight_choose>().init(id);

        // These removals use the facefight_id field, while the new panel uses the id parameter.
        action_manager.Instance.ActionGameObjectsliList.Remove(this.gameObject);
        action_manager.Instance.FacefightList.Remove(facefight_id);

        record_manager.InstanceManagerRecord.CurrentRecord.FacefightList.Remove(facefight_id);
        // Unity defers Destroy to the end of the frame, so the guide check below still runs.
        Destroy(this.gameObject);

        if (player_data.Instance.Round_current == player_data.facefight_open_round && player_data.Instance.Generations == 1 && !guide_manager.InstanceGuideManager.is_guide_facefight)
        {
            chat_manager.InstanceChatManager.start_chat(24001, 0, 0, null, null, null, string.Empty);
            guide_manager.InstanceGuideManager.is_guide_facefight = true;
            print("开启");
        }
    } 

}
