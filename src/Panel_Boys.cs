/*
 * Hosts the boys screen. Awake registers three message handlers, which OnDestroy removes. The
 * ShowBoysPanel message then looks up child objects and loads prefabs. It also builds one
 * Item_Boys for each BoysDictionary entry, updates the invite counter and binds the buttons. A
 * SelectCompany message from a company slot lets each boy whose loving meets that slot's
 * base_loving be picked. Either a pick or the CloseSelect button ends selection through
 * SelectedCompany. Item_Boys and Item_BoysTarget read boys, targets, mTexts, mImages and infoMask,
 * so ShowBoysPanel must set these before those items act.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 男生界面。。
/// </summary>
public class Panel_Boys : MonoBehaviour
{
    public Dictionary<string, Text> mTexts { get; private set; }
    public Dictionary<string, Image> mImages { get; private set; }
    /// <summary>
    /// Keyed by boy id so SelectCompany can reach each boy's item; Refresh rebuilds it.
    /// </summary>
    public Dictionary<int, Item_Boys> boys { get; private set; }

    public Item_BoysTarget[] targets { get; private set; }

    Transform boysList;
    Transform inviteList;
    GameObject boyItem;
    GameObject inviteItem;
    GameObject invitePanel;
    /// <summary>
    /// Maps boy id to invite id, holding only boys whose inviteId is nonzero.
    /// </summary>
    Dictionary<int, int> invites;
    public ScrollRect inviteScroll { get; set; }

    Transform potentialPanel;

    public Transform infoMask;

    const string path = "UI/Boys/";

    void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);

        MessageCenter.AddMsgListener("CloseBoysPanel", Close);
        MessageCenter.AddMsgListener("SelectCompany", SelectCompany);
        MessageCenter.AddMsgListener("ShowBoysPanel", ShowBoysPanel);
        BoysManager.Instance.ShowNewBoy();
    }

    void ShowBoysPanel(keyValueUpdate keyValue)
    {
        targets = mImages["LeftBg"].GetComponentsInChildren<Item_BoysTarget>();
        boysList = mImages["RightBg"].transform.Find("BoysList");
        invitePanel = transform.Find("Panel_BoyInvite").gameObject;
        inviteScroll = mImages["InviteBg"].transform.Find("Scroll View").GetComponent<ScrollRect>();
        inviteList = inviteScroll.transform.Find("Viewport/List");
        infoMask = mImages["RightBg"].transform.Find("InfoMask");
        transform.Find("Panel").gameObject.SetActive(true);

        boyItem = Resources.Load(path + "Item_Boy") as GameObject;
        inviteItem = Resources.Load(path + "Item_BoyInvite") as GameObject;

        // Moves the scene's panel_potential last among its siblings so it is drawn above them.
        potentialPanel = GameObject.Find("panel_potential").transform;
        potentialPanel.SetAsLastSibling();

        RefreshInvite();

        EventTriggerListener.Get(mImages["Invite"].gameObject).onClick = (GameObject go) =>
        {
            invitePanel.SetActive(true);
            CreateInvites();
        };

        EventTriggerListener.Get(mImages["InviteClose"].gameObject).onClick = (GameObject go) =>
        {
            invitePanel.SetActive(false);
        };

        EventTriggerListener.Get(mImages["Close"].gameObject).onClick = (GameObject go) =>
        {
            Destroy(this.gameObject);
        };

        EventTriggerListener.Get(mImages["CloseSelect"].gameObject).onClick = (GameObject go) =>
        {
            SelectedCompany();
        };

        Refresh();

        // Record entry 105 marks the boys guide as shown, so the guide opens only the first time
        // for the current record.
        if (record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Contains(105)==false)
        {
            record_manager.InstanceManagerRecord.CurrentRecord.RecordcomedyInts.Add(105);
            guide_manager.InstanceGuideManager.start_normal_panel((GameObject)Resources.Load("UI/Boys/Panel_BoysGuide"));
        }
    }

    void Start()
    {
    }

    private void Refresh()
    {
        int i = 0;
        boys = new Dictionary<int, Item_Boys>();
        // Turns the grid back on, since SelectCompany turns it off, so the new items are laid out.
        boysList.GetComponent<GridLayoutGroup>().enabled = true;
        foreach (var item in BoysManager.Instance.BoysDictionary)
        {
            Item_Boys boy = Instantiate(boyItem, boysList).GetComponent<Item_Boys>();
            boy.Init(item.Key, item.Value.loving, this);
            boys.Add(item.Key, boy);
            i++;
        }
    }

    void CreateInvites()
    {
        // Items are created only while the list is empty; later opens keep the existing ones.
        if (inviteList.childCount > 0) { return; }
        foreach (var item in invites)
        {
			Item_BoyInvite invite = Instantiate(inviteItem, inviteList).GetComponent<Item_BoyInvite>();
			invite.Init(item.Key, item.Value, this);
        }
		mTexts["NoInvite"].gameObject.SetActive(invites.Count == 0);
    }

	public void RefreshInvite()
    {
		invites = new Dictionary<int, int>();
		foreach (var item in BoysManager.Instance.BoysDictionary)
        {
			if (item.Value.inviteId != 0)
            {
				invites.Add(item.Key, item.Value.inviteId);
            }
        }

		// The count badge is hidden when no invites exist.
		mImages["InviteNumberBg"].gameObject.SetActive(invites.Count == 0 ? false : true);
		mTexts["InviteNumber"].text = invites.Count.ToString();
		mTexts["NoInvite"].gameObject.SetActive(invites.Count == 0);
    }

    void Close(keyValueUpdate keyValue)
    {
        Destroy(this.gameObject);
    }

    void SelectCompany(keyValueUpdate keyValue)
    {
        // GridLayoutGroup positions children by sibling order. It is turned off before CanSelect
        // and ShowTip move items to the end, so those items keep their places.
        boysList.GetComponent<GridLayoutGroup>().enabled = false;
        // The mask joins the list as its last child, and eligible items then move after it, so
        // they are drawn above it.
        mImages["SelectMask"].transform.parent = boysList;
        mImages["SelectMask"].gameObject.SetActive(true);
        foreach (var item in BoysManager.Instance.BoysDictionary)
        {
            // The key is the slot number sent by Item_BoysTarget.OnClick. A boy is eligible when
            // his loving is at least that slot's base_loving, e.g. 40 qualifies at base 40 and 39
            // does not.
            if (item.Value.loving >= BoysManager.Instance.companyList.Get(int.Parse(keyValue.Key)).GetInt("base_loving"))
            {
                boys[item.Key].CanSelect(int.Parse(keyValue.Key));
            }
        }
    }

    public void SelectedCompany()
    {
        // Returns the mask to the panel and calls Seleted on every item, including items that were
        // never selectable.
        mImages["SelectMask"].transform.parent = transform;
        mImages["SelectMask"].gameObject.SetActive(false);
        foreach (var item in boys)
        {
            item.Value.Seleted();
        }
    }

    void OnDestroy()
    {
        // Removing the handlers stops messages from reaching this panel after it is destroyed.
        MessageCenter.RemoveMsgListener("CloseBoysPanel", Close);
        MessageCenter.RemoveMsgListener("SelectCompany", SelectCompany);
        MessageCenter.RemoveMsgListener("ShowBoysPanel", ShowBoysPanel);
    }
}
