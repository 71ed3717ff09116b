/*
 * Decides which shop rows are on offer and opens the shop panel. filter runs every row id of the
 * shop table through is_condition. is_condition checks the round window, the player's sex, the
 * bought list, and the excluded process and skill ids. BoughtList is a copy of the save record's
 * list, made on first use. Start registers the instance, builds finalList and wires the shop
 * button to create the panel and change the music.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class shop : MonoBehaviour
{
    static shop instanceShop;//静态变量instance
    public GameObject PanelShopGameObject;
    public List<int> CurrentInts;
    public List<int> finalList;
    private List<int> boughtList;
    public List<int> BoughtList
    {
        // Copied once from the save record on first access; the week's save copies it back.
        get
        {
            if (boughtList == null)
            {
                boughtList = new List<int>();
                // Builds a new list, so adding to it leaves the record's list unchanged.
                foreach (var item in record_manager.InstanceManagerRecord.CurrentRecord.BoughtList)
                {
                    boughtList.Add(item);
                }
            }
            return boughtList;
        }

        set
        {
            boughtList = value;
        }
    }

    /// <summary>
    /// 玩法单例
    /// </summary>
    public static shop InstanceShop//定义一个有get和set方法的属性instance
    {
        get
        {
            if (instanceShop == null)
            {
                // Falls back to searching the scene when no instance has been assigned yet.
                instanceShop = FindObjectOfType<shop>();
            }
            return instanceShop;
        }
        set
        {
            instanceShop = value;
        }
    }

    public bool is_condition(int shopid)
    {
        XmlData data = ReadXml.GetData("shop", shopid);

        // An item is on offer from unlock_round up to, but not including, close_round, e.g. unlock
        // 3 and close 6 give rounds 3, 4 and 5.
        if (data.GetInt("unlock_round") <= player_data.Instance.Round_current && data.GetInt("close_round") > player_data.Instance.Round_current )
        {
            // A sex value of 0 allows any player; any other value must equal the record's
            // playerSex.
            if (data.GetInt("sex")!=0 && record_manager.InstanceManagerRecord.CurrentRecord.playerSex!=data.GetInt("sex"))
            {
                return false;
            }
            if (BoughtList.Contains(shopid))
            {
                return false;
            }
            foreach (var item in lifeprocess_manager.InstanceLifeprocessManager.CurrentLifeprocesseslList)
            {
                // Compares the text against each active life process id; a match hides the item.
                if (data.GetString("uncontain_process") == item.Id.ToString())
                {
                    return false;
                }
            }
            foreach (var keypair in skill_manager.InstanceManager.UnlockDictionary)
            {
                // Makes the same text check against each unlocked skill id.
                if (data.GetString("uncontain_skill") == keypair.Key.ToString())
                {
                    return false;
                }
            }
                
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Rebuilds finalList from every shop id that passes is_condition, highest id first.
    /// </summary>
    public void filter()
    {
        List<int> newList = ReadXml.GetIDList("shop");
        finalList = new List<int>();
        foreach (var item in newList)
        {
            if (is_condition(item))
            {
                finalList.Add(item);
            }
        }
        // Sorts by the id's text, so "900" comes before "1000" because '9' sorts above '1'.
        finalList = finalList.OrderByDescending(i => i.ToString()).ToList();
    }

    void Start()
    {
        InstanceShop = this;

        finalList = new List<int>();

        filter();

        //添加本地监听事件
        transform.Find("button_shop").GetComponent<Button>().onClick.AddListener(() =>
         {
             OpenShop();
         });

    }

    
    
    private void OpenShop(GameObject go = null)
    {


        // The panel spawns as a child at this object's position.
        Instantiate(PanelShopGameObject, this.transform.position, Quaternion.identity, gameObject.transform);
        audio_manager.InstanceAudioManager.PlayBGM("shop",false);
    }
    
    void Update()
    {

    }
}
