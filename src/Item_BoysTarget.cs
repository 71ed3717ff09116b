/*
 * Manages one company slot in the left part of the boys panel; the slot number comes from the
 * GameObject name and selects the slot's company config row. A slot whose unlock round has not
 * been reached shows only a lock message and gets no handlers. An unlocked slot shows the boy
 * whose companyTypes flag for this slot is set. Clicking it broadcasts SelectCompany so Panel_Boys
 * can offer eligible boys, and the chosen boy comes back through CheckTarget. currentId 0 marks an
 * empty slot, and the companyTypes flags in BoysManager are kept in step with currentId.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Item_BoysTarget : MonoBehaviour
{
    public int type { get; private set; }
    Text typeText;
    Panel_Boys panel;
    Image imageHead;
    Transform selectTrans;
    int currentId;
    Sprite noTargetSprite;
    XmlData data;

    string[] xmlStr = new string[] { "IQ", "EQ", "Stamination", "Memory", "Imagination", "Charm", "Money", "Pressure" };

    void Awake()
    {
        // The name must be "Type" followed by a number: "Type2" gives type 2 and the child
        // "Image2". int.Parse throws on any other name.
        type = int.Parse(gameObject.name.Replace("Type", string.Empty));
        imageHead = transform.Find("Image" + type).GetComponent<Image>();
        data = BoysManager.Instance.companyList.Get(type);

        if (player_data.Instance.Round_current < data.GetInt("unlock_round"))
        {
            Lock();
            // Returning here skips typeText, panel and the handler setup, so a locked slot has no
            // click or hover behavior.
            return;
        }

        typeText = transform.Find("TypeBg/Type").GetComponent<Text>();
        noTargetSprite = Resources.Load("UI/Boys/Image/Boys_CompanyEmpty", typeof(Sprite)) as Sprite;
        selectTrans = transform.Find("SelectPanel");

        panel = FindObjectOfType<Panel_Boys>();

        // Set EventTriggerListener.
        EventTriggerListener.Get(imageHead.gameObject).onClick = OnClick;
        EventTriggerListener.Get(imageHead.gameObject).onEnter += ShowTip;
        EventTriggerListener.Get(imageHead.gameObject).onExit += CloseTip;

        Init();
    }

    void Lock()
    {
        var lockImage = transform.Find("Lock").GetComponent<Image>();
        var unlockText = lockImage.transform.Find("Lock").GetComponent<Text>();
        lockImage.gameObject.SetActive(true);
        // Shows the rounds still to go, e.g. unlock round 5 at current round 3 shows 2.
        unlockText.text = string.Format(ReadXml.GetString("Boy_CompanyLock"), data.GetInt("unlock_round") - player_data.Instance.Round_current);
    }

    void Init()
    {
        typeText.text = data.GetString("name");

        // Takes the first boy in dictionary order whose flag for this slot is set; any later
        // flagged boy is not shown.
        foreach (var item in BoysManager.Instance.BoysDictionary)
        {
            if (item.Value.companyTypes[type - 1] == true)
            {
                SetTarget(item.Key);
                break;
            }
        }
    }

    void OnClick(GameObject go)
    {
        MessageCenter.sendMessage("SelectCompany", new keyValueUpdate(type.ToString(), null));
    }

    /// <summary>
    /// Picking the boy already in the slot empties it; picking any other boy replaces the current
    /// one.
    /// </summary>
    public void CheckTarget(int id)
    {
        if (currentId == id)
        {
            RemoveTarget();
        }
        else
        {
            SetTarget(id);
        }
    }

    void SetTarget(int id)
    {
        // Clears the previous boy's flag first, so this path leaves only one boy flagged for the
        // slot.
        if (currentId != 0)
        {
            BoysManager.Instance.BoysDictionary[currentId].companyTypes[type - 1] = false;
        }


        currentId = id;

        // This local shadows the config field and holds the boy's own data, used here for his head
        // image.
        var data = BoysManager.Instance.AllBoys[id];
        BoysManager.Instance.BoysDictionary[id].companyTypes[type - 1] = true;
        imageHead.sprite = Resources.Load("UI/Boys/Image/" + data.headImage, typeof(Sprite)) as Sprite;
    }

    void RemoveTarget()
    {
        BoysManager.Instance.BoysDictionary[currentId].companyTypes[type - 1] = false;
        currentId = 0;
        imageHead.sprite = noTargetSprite;
    }

    void ShowTip(GameObject go)
    {
        // Empty slots show no tip, and CloseTip repeats the check so it leaves the shared tip
        // alone when this slot never opened it.
        if (currentId == 0) { return; }
        string value = BoysManager.Instance.AllBoys[currentId].companyAdd > 0 ? "+" : string.Empty;
        panel.mTexts["TipProperty"].text = ReadXml.GetString(xmlStr[BoysManager.Instance.AllBoys[currentId].companyType - 1]) + value + string.Format(ReadXml.GetString("Boy_CompanyAdd"), BoysManager.Instance.AllBoys[currentId].companyAdd);
        panel.mTexts["TipLoving"].text = ReadXml.GetString("LovingValue") + "+" + string.Format(ReadXml.GetString("Boy_CompanyAdd"), BoysManager.Instance.companyList.Get(type).GetInt("loving_add"));

        panel.mImages["Tip"].gameObject.SetActive(true);
        panel.mImages["Tip"].transform.parent = transform;
        panel.mImages["Tip"].transform.SetAsFirstSibling();
        panel.mImages["Tip"].transform.localPosition = new Vector3(-150, 0, 0);
    }

    void CloseTip(GameObject go)
    {
        if (currentId == 0) { return; }
        panel.mImages["Tip"].gameObject.SetActive(false);
        panel.mImages["Tip"].transform.parent = panel.transform;
    }
}
