/*
 * Describes one boy who can be unlocked, built from a row of the boy table. `BoysManager` makes
 * one per row, calls `Init` after setting `id`, and uses the fields to decide when the boy
 * unlocks, which invites he can send and what his company gives. These fields are shared settings,
 * not per-save progress.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class BoyData
{
	public int id;
	public string name;
	public string desc;
	public string headImage;
	public string infoImage;
	/// <summary>
	/// In `BoysManager.CheckUnlock`, values 1 to 7 pick the stat compared with `lovingParam`, in
	/// this order: Iq, Eq, Stamination, Memory, Imagination, Charm, Round_money.
	/// </summary>
	public int lovingType;
	public int lovingParam;
	public int inviteRound;
	public int baseLoving;
	public int eventChatId;

	public int companyType;  //公司类型
	public int companyAdd;   //公司属性加值

	public int meetingChatId;  
	/// <summary>
	/// Skill id that must be learned before the boy can unlock; 0 means no skill is needed.
	/// </summary>
	public int learnedSkill; // 解锁技能
	/// <summary>
	/// Invite ids this boy may draw: rows whose boy_type matches his loving type, followed by rows
	/// with boy_type 0.
	/// </summary>
	public List<int> inviteId;

	public string[] jobs;

	public void Init(XmlData data)
	{
		name = data.GetString ("name");
		desc = data.GetString ("des");
		infoImage = data.GetString ("image_info");
		headImage = data.GetString ("head");
		lovingType = data.GetInt ("loving_type");
		lovingParam = data.GetInt ("loving_para");
		inviteRound = data.GetInt ("invite_round");
		baseLoving = data.GetInt ("base_loving");
		// The `lovingType` read just above is needed here to choose the matching invite rows.
		inviteId = ReadXml.GetIDList ("boy_invite", "boy_type",lovingType.ToString());
		inviteId.AddRange (ReadXml.GetIDList ("boy_invite", "boy_type","0"));
		eventChatId = data.GetInt ("event_chat_id");
		companyType = data.GetInt ("company_type");
		companyAdd = data.GetInt ("company_add");
		meetingChatId = data.GetInt ("meeting_chat");
		learnedSkill = data.GetInt ("boy_unlock");
	}
}
