/*
 * Owns the pool of pending story events keyed by id and checks them all in is_OnEvent. The pool is
 * restored from the save record, or built from every story_event id when the record has none.
 * Events that fire queue their ids in DeleteList, and is_OnEvent removes those ids from the pool
 * after its loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class storyevent_manager : MonoBehaviour
{
    public static storyevent_manager InstanceManager;
    List<int> deleteList;

    SerializableDictionary<int, storyevent> mainDictionary;

    public SerializableDictionary<int, storyevent> MainDictionary
    {
        get
        {
            if (mainDictionary == null)   //如果字典为空则初始化它
            {
                if (record_manager.InstanceManagerRecord.CurrentRecord.StoryeventList != null && record_manager.InstanceManagerRecord.CurrentRecord.StoryeventList.Count != 0)
                {
                    mainDictionary = new SerializableDictionary<int, storyevent>();
                    foreach (var k in record_manager.InstanceManagerRecord.CurrentRecord.StoryeventList)
                    {
                        mainDictionary.Add(k, storyevent.create(k));
                    }
                }
                else
                {
                    // The empty dictionary is assigned before init() so that init, reading
                    // MainDictionary through InstanceManager, gets it back instead of entering
                    // this branch again.
                    mainDictionary = new SerializableDictionary<int, storyevent>();
                    init();
                }

            }
            return this.mainDictionary;
        }
        set
        {
            this.mainDictionary = value;
        }

    }

    public List<int> DeleteList
    {
        get
        {
            if (deleteList == null)
            {
                deleteList = new List<int>();
            }
            return deleteList;
        }
        set
        {
            this.deleteList = value;
        }

    }

    public void delete_storyeventlist()
    {
        foreach (var i in DeleteList)
        {
            InstanceManager.MainDictionary.Remove(i);
        }
    }
    public void init()
    {
        List<int> storyeventlist = ReadXml.GetIDList("story_event");
        // Clears first, so calling init resets the pool to every event in the table.
        InstanceManager.MainDictionary.Clear();
        foreach (var i in storyeventlist)
        {
            InstanceManager.MainDictionary.Add(i, storyevent.create(i));
        }
        // Logs the time since startup once the pool is built.
        print(Time.realtimeSinceStartup);
    }
    //需要判断生效的N个事件
    public void is_OnEvent()   //在收入和期末判断
    {
        // The getter always creates a dictionary, so in practice the loop below is reached.
        if (MainDictionary == null)
        {
            return;
        }
        foreach (var event_item in MainDictionary)
        {
            event_item.Value.is_triggerevent();
        }
        // Deletion runs after the loop so MainDictionary is not modified while it is being
        // enumerated.
        delete_storyeventlist();
    }
    // Use this for initialization
    void Start()
    {
        InstanceManager = this;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
