/*
 * Keeps the type 1 activities under item_list: each id in activity_manager_daily's dictionary is
 * looked up in the "activity" table, and only type 1 gets an activity entry, placed at item_list's
 * position. remove_item finds the child named after the id and destroys it, doing nothing if the
 * type differs or no such child exists.
 */
using UnityEngine;

public class item_manager_daily : MonoBehaviour {
    public GameObject activity_item;
    public void create_item(int activity_Id)
    {
        var type=ReadXml.GetData("activity", activity_Id).GetInt("type") ;
        if (type == 1)
        {

            var item = Instantiate(activity_item, transform.Find("item_list").position, Quaternion.identity, transform.Find("item_list"));
            item.GetComponent<activity>().create_data(activity_Id);
        }
    }
    

    public void remove_item(int activity_Id)
    {
        var type = ReadXml.GetData("activity", activity_Id).GetInt("type");
        if (type == 1)
        {
            var child = transform.Find("item_list").Find(activity_Id.ToString());
            if (child != null)
            {
                Destroy(child.gameObject);
            }
        }
    }
    public void init_itemlist()
    {
        foreach (var item in activity_manager_daily.instance.activity_dict)
        {
            create_item(item.Key);
        }
    }

    // Use this for initialization
    void Start () {
        init_itemlist();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
