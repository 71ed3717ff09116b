/*
 * Handles type 3 activities the same way: Start adds an entry under item_list for each matching id
 * in activity_manager_daily's dictionary, and remove_item destroys the child named after the id.
 * New entries are created at the world origin and then parented, rather than at item_list's
 * position.
 */
using UnityEngine;

public class item_manager_duty : MonoBehaviour
{
    public GameObject activity_item;
    public void create_item(int activity_Id)
    {
        var type = ReadXml.GetData("activity", activity_Id).GetInt("type");
        if (type == 3)
        {

            var item = Instantiate(activity_item, Vector3.zero, Quaternion.identity, transform.Find("item_list"));
            item.GetComponent<activity>().create_data(activity_Id);
        }
    }


    public void remove_item(int activity_Id)
    {
        var type = ReadXml.GetData("activity", activity_Id).GetInt("type");
        if (type == 3)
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

    void Start()
    {
        init_itemlist();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
