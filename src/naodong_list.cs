using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the brain-hole map from child objects tagged "naodong", restoring the saved layout for
/// the current date when one exists, and picks one waiting node as the stage gate.
/// </summary>
public class naodong_list : MonoBehaviour {
    public GameObject naodong;
    public ArrayList  PosArrayList = new ArrayList();
    public ArrayList  maplist = new ArrayList();      //最后怎么变化的
    // Use this for initialization
    // 初始化
    public void naodonglist_init(bool isopen)
    {
        print("naodonglist is init");
        int map_num = 0;
        // maplist is rebuilt on each init, so earlier entries do not pile up between calls.
        maplist.Clear();
        Transform[]naodongs=GetComponentsInChildren<Transform>();
        int tagged_index = 0;
        List<int> wait_indexes = new List<int>();
        int mapchildnode = 0;
        List<int> savedMap = null;
        foreach (Transform nao_childnode in naodongs)
        {
            
            if (nao_childnode.tag == "naodong")
            {
                // wait_indexes holds the positions, counted among tagged children only, of the nodes
                // still in the wait state. The gate is drawn from these.
                if(nao_childnode.GetComponent<naodong>().cur_state == global::naodong.State.wait)
                {
                    wait_indexes.Add(tagged_index);
                }
                tagged_index += 1;
                
            }
        }
        // Random.Range with int bounds excludes the maximum, so rand is a valid index into
        // wait_indexes. When wait_indexes is empty it returns 0, which is why the
        // wait_indexes.Count check below guards wait_indexes[rand].
        var rand = Random.Range(0, wait_indexes.Count);
        if (map_init.Instantce.NaodongMaps.ContainsKey(map_init.Instantce.curDateListNum))
        {
            savedMap = map_init.Instantce.NaodongMaps[map_init.Instantce.curDateListNum];
        }
        foreach (Transform child in naodongs)
        {
            
            if (child.tag == "naodong")
            {
                naodong cur_naodong = child.GetComponent<naodong>();
                cur_naodong.is_gate_naodong = false;
                // Saved entries take priority over a new roll. Only nodes beyond the saved count
                // are rolled and can become the gate, so a restored map keeps no gate.
                if (savedMap != null && map_num < savedMap.Count)
                {
                    cur_naodong.InitData(savedMap[map_num]);
                }
                else
                {
                    // No gate is rolled when naodong_level is a multiple of 4, including level 0,
                    // or in round 1. mapchildnode counts tagged nodes in the same order as
                    // tagged_index did, so it matches the values stored in wait_indexes.
                    if (wait_indexes.Count > 0 && mapchildnode == wait_indexes[rand] && player_data.Instance.naodong_level%4!=0&&player_data.Instance.Round_current>1)
                    {
                        //每个回合最后一个脑洞为关卡脑洞

                        cur_naodong.is_gate_naodong = true;

                    }


                    cur_naodong.InitData(-1);

                }
                // mapid is the node's index among tagged children. It is the same index used to
                // read savedMap.
                cur_naodong.mapid = map_num;
                maplist.Add(child.gameObject);
                child.GetComponent<RectTransform>().anchoredPosition = new Vector2(child.GetComponent<RectTransform>().anchoredPosition.x, child.GetComponent<RectTransform>().anchoredPosition.y);
                map_num += 1;
                mapchildnode += 1;
            }
            // This is called for every child transform, tagged or not, with the same value each
            // time.
            if (isopen)
            {
                map_init.Instantce.set_naodonglist(true);
            }
            else
            {
                map_init.Instantce.set_naodonglist(false);
            }
           
        }
        // Saved after every init, so the rolled layout becomes the saved layout for the next call
        // on this date.
        map_init.Instantce.SaveMap();
    }
	void Start () {
        maplist = new ArrayList();
        if (map_init.Instantce.currentNaodongListGameObject.activeSelf)
        {
            // Chat 41001 plays only once per record. Storing 201 in RecordcomedyInts stops it from
            // repeating. It is triggered only after the mood rounds have begun.
            if (player_data.Instance.Round_current > week_player.mood_start_round && !record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(201))
            {
                record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(201);
                chat_manager.InstanceChatManager.start_chat(41001,0,0);
            }
            naodonglist_init(true);
        }
        else
        {
            naodonglist_init(false);
        }
    }
	
	// Update is called once per frame
	void Update () {
    }
    
}
