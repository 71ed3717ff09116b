/*
 * Drives one boy entry in the boys list. Init fills in the name, head, loving and status tag from
 * BoysManager data, and wires hover and click handlers on the head image. Hovering plays the heart
 * animation faster at higher loving, and clicking opens an info popup under the parent Panel_Boys'
 * InfoMask. During company selection, CanSelect switches the click to SetTarget and adds a hover
 * tip. SetTarget hands the boy to the matching Item_BoysTarget, and the panel then calls Seleted
 * on every entry to drop the tip handlers. Awake has to run before Init, because Init reads the
 * text and image maps that Awake fills.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class Item_Boys : MonoBehaviour
{
    Dictionary<string, Text> mTexts;
    Dictionary<string, Image> mImages;
    SkeletonGraphic heartSpine;
    BoyData data;
    GameObject infoPanel;
    Panel_Boys panel;
    int boyId;
    int companyType;
    /// <summary>
    /// Localization keys indexed by companyType - 1, so companyType 1 reads "IQ" and companyType 8
    /// reads "Pressure".
    /// </summary>
    string[] xmlStr = new string[] { "IQ", "EQ", "Stamination", "Memory", "Imagination", "Charm", "Money", "Pressure" };

    void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);
        infoPanel = Resources.Load("UI/girls/girl_info") as GameObject;
    }

    public void Init(int id, int loving, Panel_Boys panel)
    {
        boyId = id;
        this.panel = panel;
        heartSpine = transform.Find("Heart").GetComponent<SkeletonGraphic>();

        // Loving of 30 or more swaps the static heart for the Spine heart; below 30 both heart
        // objects stay as the prefab has them.
        if (loving >= 30)
        {
            heartSpine.gameObject.SetActive(true);
            mImages["NormalHeart"].gameObject.SetActive(false);
        }
        data = BoysManager.Instance.AllBoys[id];
        // Mysterious boys are moved to the front of the sibling order, so the grid shows them
        // first.
        if (data.lovingType == (int)BoysManager.BoyLovingType.Mysterious)
        {
            transform.SetAsFirstSibling();
        }

        mTexts["Name"].text = data.name;
        mImages["Head"].sprite = Resources.Load("UI/Boys/Image/" + data.headImage, typeof(Sprite)) as Sprite;
        mImages["Head"].SetNativeSize();

        mImages["Head"].name = "Head" + id;
        mTexts["Loving"].text = loving.ToString();

        // The loving captured here is the value passed to Init, so the hover speed does not follow
        // later RefreshLoving updates.
        EventTriggerListener.Get(mImages["Head"].gameObject).onEnter += (GameObject go) =>
        {
            // Maps loving to a heart playback speed: 80 and up plays at 3x, 50 to 79 at 2x, and 30
            // to 49 at 1x. For example, loving 65 gives type 2; below 30 the type stays 0 and
            // nothing plays.
            int type = 0;
            if (loving >= 80)
            {
                type = 3;
            }
            else if (loving >= 50)
            {
                type = 2;
            }
            else if (loving >= 30)
            {
                type = 1;
            }
            if (type > 0)
            {
                heartSpine.timeScale = type;
                lzhspine.change_anim_ui2(heartSpine, heartSpine.SkeletonDataAsset, "play", true);
            }
        };
        EventTriggerListener.Get(mImages["Head"].gameObject).onExit += (GameObject go) =>
        {
            // Returns the heart to normal-speed idle, only for boys whose Spine heart was turned
            // on above.
            if (loving >= 30)
            {
                heartSpine.timeScale = 1f;
                lzhspine.change_anim_ui2(heartSpine, heartSpine.SkeletonDataAsset, "idle", true);
            }
        };

        // This is a plain assignment rather than +=, so CanSelect and SetTarget can later swap the
        // click handler outright.
        EventTriggerListener.Get(mImages["Head"].gameObject).onClick = ShowInfo;

        ShowTag(data.lovingType, loving);
    }

    void ShowInfo(GameObject go)
    {
        // Hides the panel's Close button while the popup is open; the mask click below restores it
        // and destroys this popup instance.
        panel.mImages["Close"].gameObject.SetActive(false);
        var info = Instantiate(infoPanel, panel.infoMask);
        // The mask handler is reassigned on every open, so it always destroys the most recently
        // opened popup.
        EventTriggerListener.Get(panel.mImages["Mask"].gameObject).onClick = (GameObject gobject) =>
        {
            panel.mImages["Close"].gameObject.SetActive(true);
            panel.mImages["Mask"].gameObject.SetActive(false);
            DestroyObject(info);
        };
        panel.mImages["Mask"].gameObject.SetActive(true);
        info.transform.Find("head").GetComponent<Image>().sprite = Resources.Load("UI/girls/" + data.infoImage, typeof(Sprite)) as Sprite;
        info.transform.Find("name").GetComponent<Text>().text = data.name;
        info.transform.Find("desc").GetComponent<Text>().text = data.desc;
    }

    void ShowTag(int type, int loving)
    {
        // Mysterious boys always show status row 10, whatever their loving.
        if (type == (int)BoysManager.BoyLovingType.Mysterious)
        {
            mTexts["Tag"].text = ReadXml.GetData("boy_status", 10).GetString("name");
            return;
        }

        // Otherwise the first status whose inclusive min-max range holds loving names the tag,
        // e.g. loving 45 inside a 40 to 59 range. If no range matches, Tag keeps its current text.
        foreach (var status in BoysManager.Instance.status)
        {
            if (loving >= status.Value[0] && loving <= status.Value[1])
            {
                mTexts["Tag"].text = ReadXml.GetData("boy_status", status.Key).GetString("name");
                return;
            }
        }
    }

    /// <summary>
    /// Reads the live value through boyId, unlike Init, which shows the loving it was passed.
    /// </summary>
    public void RefreshLoving()
    {
        mTexts["Loving"].text = BoysManager.Instance.BoysDictionary[boyId].loving.ToString();
    }

    public void CanSelect(int type)
    {
        // Panel_Boys.SelectCompany puts SelectMask into the list as its last child; moving this
        // item last afterwards draws it above the mask.
        transform.SetAsLastSibling();
        companyType = type;
        mImages["Light"].gameObject.SetActive(true);

        // Replaces ShowInfo with SetTarget until SetTarget puts ShowInfo back.
        EventTriggerListener.Get(mImages["Head"].gameObject).onClick = SetTarget;
        EventTriggerListener.Get(mImages["Head"].gameObject).onEnter += ShowTip;
        EventTriggerListener.Get(mImages["Head"].gameObject).onExit += CloseTip;
    }

    void SetTarget(GameObject go)
    {
        // companyType is 1-based, so slot N sits at targets[N - 1]; CheckTarget toggles this boy
        // on or off that slot.
        panel.targets[companyType - 1].CheckTarget(boyId);
        EventTriggerListener.Get(mImages["Head"].gameObject).onClick = ShowInfo;
        panel.SelectedCompany();
    }

    public void Seleted()
    {
        mImages["Light"].gameObject.SetActive(false);
        // Closes the tip first so the shared Tip image goes back to the panel before its handlers
        // are removed.
        CloseTip(gameObject);
        EventTriggerListener.Get(mImages["Head"].gameObject).onEnter -= ShowTip;
        EventTriggerListener.Get(mImages["Head"].gameObject).onExit -= CloseTip;
    }

    void ShowTip(GameObject go)
    {
        // Moving the item last keeps the tip attached to it from being covered by items after it.
        transform.SetAsLastSibling();

        // Only a positive companyAdd gets an explicit plus; a negative value prints with its own
        // minus sign.
        string value = data.companyAdd > 0 ? "+" : string.Empty;
        panel.mTexts["TipProperty"].text = ReadXml.GetString(xmlStr[data.companyType - 1]) + value + string.Format(ReadXml.GetString("Boy_CompanyAdd"), data.companyAdd);
        panel.mTexts["TipLoving"].text = ReadXml.GetString("LovingValue") + "+" + string.Format(ReadXml.GetString("Boy_CompanyAdd"), BoysManager.Instance.companyList.Get(companyType).GetInt("loving_add"));

        panel.mImages["Tip"].gameObject.SetActive(true);
        // The panel owns a single Tip image. It is reparented under this item, made first sibling
        // so it sits behind the item's own graphics, and offset to the left. CloseTip moves it
        // back to the panel.
        panel.mImages["Tip"].transform.parent = transform;
        panel.mImages["Tip"].transform.SetAsFirstSibling();
        panel.mImages["Tip"].transform.localPosition = new Vector3(-180, 20, 0);
    }

    void CloseTip(GameObject go)
    {
        panel.mImages["Tip"].gameObject.SetActive(false);
        panel.mImages["Tip"].transform.parent = panel.transform;
    }


}
