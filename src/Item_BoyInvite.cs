/*
 * One invite card on the boys panel. `Init` fills in the name, the intro text, the cost and the
 * head image from the invite row and the boy. Accepting it pays the cost, plays the invite chat,
 * and records the loving gain and the used invite in `BoysManager`. The card is only hidden and
 * destroyed after the chat and the alert talk that follows it have finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Item_BoyInvite : MonoBehaviour {
	private Dictionary<string, Text> mTexts;
	private Dictionary<string, Image> mImages;
	private XmlData inviteData;
	private int inviteId;
	private int boyId;
	private Panel_Boys panel;

	void Awake()
	{
		mTexts = UI.GetText (transform);
		mImages = UI.GetImage (transform);
	}

	public void Init(int boyId,int id,Panel_Boys panel)
	{
		this.panel = panel;
		this.boyId = boyId;
		inviteId = id;
		inviteData = ReadXml.GetData ("boy_invite", id);
		BoyData data = BoysManager.Instance.AllBoys [boyId];
		mTexts ["Title"].text = data.name;
		mTexts ["Desc"].text = inviteData.GetString ("intro");
		mTexts ["Spend"].text = inviteData.GetInt ("sta_cost").ToString ();
		mImages["Head"].sprite = Resources.Load("UI/Boys/Image/" + data.headImage, typeof(Sprite)) as Sprite;
		EventTriggerListener.Get (mImages ["Accept"].gameObject).onClick = OnAccept;
	}

	void OnAccept(GameObject go)
	{
		// `sta_cost` is added to potentiality, so a negative cost spends it. For example, with
		// potentiality 5 and a cost of -8 the result would be -3, so the accept is refused.
		if (player_data.Instance.Potentiality + inviteData.GetInt ("sta_cost") < 0) {
			TipsManager.instance.AddTips (ReadXml.GetString ("PotentialityNotEnough"), 1);
			return;
		}
		player_data.Instance.Potentiality += inviteData.GetInt ("sta_cost");
		MessageCenter.sendMessage ("refresh_ui_data");
		int lovingAdd = inviteData.GetInt ("loving_add");
		BoysManager.Instance.curInviteBoyId = boyId;
		chat_manager.InstanceChatManager.start_chat (inviteData.GetInt ("chat_id"), 0, 0,delegate() 
			{
				BoysManager.Instance.curInviteBoyId = 0;
				BoysManager.Instance.LovingEffect(lovingAdd);
				// Clears the click handler so the card cannot be accepted a second time. The mask
				// blocks the panel until the alert talk completes.
				EventTriggerListener.Get (mImages ["Accept"].gameObject).onClick = null;
				panel.mImages["Mask"].gameObject.SetActive(true);
				gameObject.SetActive(false);
				BoysManager.Instance.AddAlert (delegate() {
					panel.mImages["Mask"].gameObject.SetActive(false);
					Destroy (gameObject);
				});
			});
		// These lines run right after the chat is started, not in its completion delegate, so
		// loving and the used invite are recorded and the panel refreshes at once.
		BoysManager.Instance.ChangeLoving (boyId, lovingAdd);
		BoysManager.Instance.AddInvite (inviteId,boyId);
		panel.RefreshInvite ();
		panel.boys [boyId].RefreshLoving ();
	}

}
