/*
 * Shows one trick as a list row, reading its name, rank, remaining rounds and description from the
 * trick XML table, and shows the description as a hover tip. create builds a data-only instance
 * for lookups such as rank. createItem fills a list row, and createItem_starshow fills a different
 * layout with its own tip position and value text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class trick : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  /// <summary>
  /// ID name rank value desc maxround attack trick_dialogue
  /// </summary>
    public int id;
    public string name;
    public int rank;
    public int value;
    public string desc;
    public int maxround;
    public int attack;
    public string trick_dialogue;
    /// <summary>
    /// Tip position for list rows; createItem_starshow replaces it.
    /// </summary>
    Vector3 tipPos = new Vector3(686, 415, 0);

    public static trick create(int id)
    {
        trick Mtrick = new trick();
        InitData(Mtrick, id);
        return Mtrick;
    }

    static void InitData(trick mTrick, int id)
    {
        XmlData data = ReadXml.GetData("trick", id);
        mTrick.id = id;
        mTrick.name = data.GetString("name");
        mTrick.rank = data.GetInt("rank");
        mTrick.value = data.GetInt("value");
        mTrick.desc = data.GetString("desc");
        mTrick.maxround = data.GetInt("maxround");
        mTrick.attack = data.GetInt("attack");
        mTrick.trick_dialogue = data.GetString("trick_dialogue");
    }
    public void createItem(int id)
    {
        InitData(this, id);

#region ui
        // The manager four levels up supplies the sprites, and rank 1 uses BgSprites[0].
        GetComponent<Image>().sprite = transform.parent.parent.parent.parent.GetComponent<item_manager_trick>().BgSprites[rank - 1];
        gameObject.transform.Find("Text").gameObject.GetComponent<Text>().text = name;
        // Remaining rounds: maxround 12 at round 5 shows 7.
        gameObject.transform.Find("lefttime").GetComponent<Text>().text = maxround - player_data.Instance.Round_current + "";

#endregion ui
    }
    public void createItem_starshow(int id)
    {
        InitData(this, id);
        tipPos = new Vector3(486, 380, 0);

#region ui
        gameObject.transform.Find("Text").gameObject.GetComponent<Text>().text = name;
        gameObject.transform.Find("lefttime").GetComponent<Text>().text = maxround - player_data.Instance.Round_current + "";

        // An id missing from the record leaves the value text as in the prefab. A false flag shows
        // ?? and a true flag shows the XML starshow_value.
        if (record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.ContainsKey(id))
        {
            if (!record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary[id])
            {
                print(record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary[id]);
                transform.Find("value").GetComponent<Text>().text = "??";


            }            else
            {
                transform.Find("value").GetComponent<Text>().text = ReadXml.GetData("trick", id).GetString("starshow_value");
            }
        }
#endregion ui

    }
    // Use this for initialization
    void Start()
    {
       
        gameObject.transform.Find("lefttime").gameObject.SetActive(true);

        // Start runs after a createItem call made in the same frame as instantiation, so it
        // rewrites the count with the round label appended.
        transform.Find("lefttime").GetComponent<Text>().text=(maxround - player_data.Instance.Round_current).ToString() + ReadXml.GetString("Round");
    }

    // Update is called once per frame
    void Update()
    {

    }




    public void OnPointerEnter(PointerEventData eventData)
    {
         var pos = new Vector3(470, gameObject.transform.GetComponent<RectTransform>().anchoredPosition.y, 0);
        // Shows desc at tipPos, which depends on which create method filled the row.
        tips_property_manager.instance.hangOverTipsShow(desc, tipPos, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the row closes the tip.
        tips_property_manager.instance.hangOverTipsclose();
    }
}
