/*
 * Sets up a face fight before it starts: it shows the fight's intro text and chooses which learned
 * tricks the player takes into it. With nine or fewer learned tricks all are taken; otherwise nine
 * distinct ones are drawn at random. change_item can redraw the nine once per panel, since Start
 * sets times to 1. Confirming passes facefight_id and finalList to a new panel_fight, clears this
 * fight from the action and record lists, and destroys the chooser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class panel_fight_choose : MonoBehaviour
{
    public int facefight_id;

    Transform list;
    public GameObject Panel_fighting;
    public GameObject ItemGameObject;
    public int times;
    public List<trick> finalList;
    private GameObject change;
    private GameObject confirm;

    private void Awake()
    {
        list = transform.Find("list");
        change = transform.Find("change").gameObject;
        confirm = transform.Find("confirm").gameObject;
    }
    /// <summary>
    /// The fight is configured before its Start runs, so init_fight sees the right id and trick
    /// list. The id argument is not read; facefight_id is used instead.
    /// </summary>
    public void create_panel(int id, List<trick> myTricks)
    {
        GameObject newGameObject = Instantiate(Panel_fighting, new Vector3(0, 0, -2), Quaternion.identity, gameObject.transform.parent.transform);
        lib_ui.open_panel(newGameObject, true);
        newGameObject.GetComponent<panel_fight>().fight_id = facefight_id;
        newGameObject.GetComponent<panel_fight>().finalList = myTricks;
        print(newGameObject.GetComponent<panel_fight>().finalList.Count);
        action_manager.Instance.ActionGameObjectsliList.Remove(gameObject);
        action_manager.Instance.FacefightList.Remove(facefight_id);
        record_manager.InstanceManagerRecord.CurrentRecord.FacefightList.Remove(facefight_id);
        Destroy(gameObject);
    }
    public void init(int id)
    {
       XmlData data =ReadXml.GetData("facefight",id);
        transform.Find("Text").GetComponent<Text>().DOText(data.GetString("intro"),1,true);
        // Nine is the size of a selection. At or below it every learned trick is shown and no
        // redraw is possible.
        if (trick_manager.InstanceManager.LearnedTricks.Count <= 9)
        {
            print(trick_manager.InstanceManager.LearnedTricks.Count);
            finalList = new List<trick>();
            foreach (var item in trick_manager.InstanceManager.LearnedTricks)
            {
                finalList.Add(item.Value);
                GameObject newobj = Instantiate(ItemGameObject, list.position, Quaternion.identity, list);
                newobj.transform.Find("Text").GetComponent<Text>().text = item.Value.name;
                newobj.transform.Find("value").GetComponent<Text>().text = item.Value.attack.ToString();
                newobj.GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/item/" + DEF.TrickRank[item.Value.rank - 1], typeof(Sprite)) as Sprite;
            }
            print(finalList.Count);
            
        }
        else
        {
            List<trick> candidates = new List<trick>();
            finalList = new List<trick>();
            foreach (var item in trick_manager.InstanceManager.LearnedTricks)
            {
                candidates.Add(item.Value);
            }
            // Removing each drawn candidate keeps the nine distinct. With twelve learned tricks,
            // three remain unused.
            for (int i = 0; i < 9; i++)
            {
                int index = Random.Range(0, candidates.Count);        
                finalList.Add(candidates[index]);
                candidates.RemoveAt(index);
            }
     
            foreach (trick item in finalList)
            {
                GameObject newobj = Instantiate(ItemGameObject, list.position, Quaternion.identity, list);
                newobj.transform.Find("Text").GetComponent<Text>().text = item.name;
                newobj.transform.Find("value").GetComponent<Text>().text = item.attack.ToString();
                newobj.GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/item/" + DEF.TrickRank[item.rank - 1], typeof(Sprite)) as Sprite;
            }

        }
        EventTriggerListener.Get(change).onClick = change_item;
        EventTriggerListener.Get(confirm).onClick = (o) =>{
            // The handler clears itself before creating the fight, so a second click cannot open
            // another one.
            EventTriggerListener.Get(confirm).onClick = null;
            create_panel(facefight_id, finalList);
            Destroy(this.gameObject);
        };
    }
    /// <summary>
    /// Redraws nine tricks and reuses the nine existing cards under list, so it relies on init
    /// having built them. Each card shrinks to zero height, swaps its text and sprite, then grows
    /// back.
    /// </summary>
    public void change_item(GameObject go)
    {
        if (trick_manager.InstanceManager.LearnedTricks.Count<= 9)
        {
            TipsManager.instance.AddTips(ReadXml.GetString("Fight_JustHave"),1);
            return;
        }
        if (times == 0)
        {
            TipsManager.instance.AddTips(ReadXml.GetString("Fight_NoEnoughTime"),2);
            return;
        }
        List<trick> candidates = new List<trick>();
        finalList = new List<trick>();
        foreach (var item in trick_manager.InstanceManager.LearnedTricks)
        {
            candidates.Add(item.Value);
        }
        for (int i = 0; i < 9; i++)
        {
            int index = Random.Range(0, candidates.Count);
            finalList.Add(candidates[index]);
            candidates.RemoveAt(index);
        }
        for (int i = 0; i < finalList.Count; i++)
        {
            GameObject newobj = list.GetChild(i).gameObject;
            // Values are copied into locals for each iteration, so each delayed OnComplete fills
            // its own card.
            string name = finalList[i].name;
            string attack = finalList[i].attack.ToString();
            trick finaltrick = finalList[i];
            newobj.transform.DOScaleY(0, 0.5f).OnComplete(()=> {
                newobj.transform.Find("Text").GetComponent<Text>().text = name;
                newobj.transform.Find("value").GetComponent<Text>().text = attack;
                newobj.GetComponent<Image>().sprite = Resources.Load("UI/Main_ui/item/" + DEF.TrickRank[finaltrick.rank - 1], typeof(Sprite)) as Sprite;
                newobj.transform.DOScaleY(1, 0.5f);
            });
        }
        // The confirm handler is replaced, and it reads finalList when clicked, so the fight
        // receives the redrawn selection.
        times--;
        EventTriggerListener.Get(confirm).onClick = (o) =>{
            create_panel(facefight_id, finalList);
            Destroy(this.gameObject);
        };
    }

    void Start()
    {
        times = 1;
    }
    void Update()
    {
        
    }
}
