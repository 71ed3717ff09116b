/*
 * Singleton that manages the boys: unlocking them from player stats, drawing invites, rolling
 * random events and applying company bonuses. On first use it loads the boy tables and copies the
 * current save's boy records and pending events into its own dictionaries. `OnEndRound` drives
 * each round. It unlocks boys, draws invites, applies company bonuses and rolls events into
 * `BoysEvents`, and `CreateEvent` later turns those events into action buttons and empties the
 * dictionary. UI classes call `ChangeLoving`, `AddInvite` and `AddEvent` to record what the player
 * did.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using UnityEngine;

public class BoysManager
{
	// A mysterious boy's loving_type, after the LovingType values; event type 5 involves a girl.
	public enum BoyLovingType { Mysterious = 9 }
	public enum EventType { Girl = 5 }
	static BoysManager instance = null;

	/// <summary>
	/// Loving is capped at this value; it is also the exclusive upper bound of the event roll.
	/// </summary>
	const int MaxLoving = 100;

	public static BoysManager Instance
	{
		get
		{
			// `Init` does nothing while the save has no boy dictionary or `IsBoy()` is true. Later
			// accesses retry it until it succeeds and sets `hadInit`.
			if (instance == null)
			{
				instance = new BoysManager ();
				instance.Init ();
			} 
			else if (record_manager.InstanceManagerRecord.CurrentRecord.BoysDictionary != null && !hadInit)
			{
				instance.Init ();
			}
			return instance;
		}
		set
		{
			instance = value;
		}
	}

	/// <summary>
	/// Keyed by boy id. Holds only boys that are unlocked, whether they came from the save or were
	/// unlocked by `CheckUnlock`.
	/// </summary>
	public Dictionary<int,BoyRecord> BoysDictionary; 
	/// <summary>
	/// Pending events as boy id to event id. Key 0 means the roll found nothing and stops further
	/// rolls until `CreateEvent` clears it.
	/// </summary>
	public Dictionary<int,int> BoysEvents; 
	public Dictionary<int,BoyData> AllBoys;
	public int alertness = 0;
	/// <summary>
	/// Set to the invited boy's id while an invite chat is running, and reset to 0 when it ends.
	/// </summary>
	public int curInviteBoyId = 0;

	public XmlList dataList;
	public XmlList inviteDataList;
	public XmlList companyList;
	public XmlList eventDataList;
	public XmlList effectDataList;

	public Dictionary<int,int[]> status;

	/// <summary>
	/// Static, so it outlives a replaced instance; only `Clear` resets it.
	/// </summary>
	static bool hadInit = false;

	void Init()
	{
		if (record_manager.InstanceManagerRecord.CurrentRecord.BoysDictionary == null || record_manager.InstanceManagerRecord.IsBoy())
			return;
		hadInit = true;
		dataList = ReadXml.GetList ("boy");
		inviteDataList = ReadXml.GetList("boy_invite");
		companyList = ReadXml.GetList ("boy_company");
		eventDataList = ReadXml.GetList ("boy_event");
		effectDataList = ReadXml.GetList("boy_effect");
		InitStatus ();

		// New dictionaries are built, but they hold the same `BoyRecord` objects as the save
		// record, so changes to a boy's record show in both.
		BoysDictionary = new Dictionary<int,BoyRecord> ();

		foreach (var item in record_manager.InstanceManagerRecord.CurrentRecord.BoysDictionary) {
			BoysDictionary.Add (item.Key, item.Value);
		}

		BoysEvents = new Dictionary<int,int> ();
		foreach (var item in record_manager.InstanceManagerRecord.CurrentRecord.BoysEvents) {
			BoysEvents.Add (item.Key, item.Value);
		}

		CloseFriendNoCompany = record_manager.InstanceManagerRecord.CurrentRecord.CloseFriendNoCampany;
		CloseFriendSpecialEvent = record_manager.InstanceManagerRecord.CurrentRecord.CloseFriendSpecialEvent;

		AllBoys = new Dictionary<int, BoyData> ();
		foreach (var item in dataList.value) 
		{
			BoyData data = new BoyData ();
			data.id = item.Key;
			data.Init (item.Value);
			AllBoys.Add (item.Key, data);
		}
		// Runs after `AllBoys` is built, because the unlock check looks boys up there.
		CheckUnlock ();
	}

	/// <summary>
	/// Adds a `BoyRecord` for each boy that is not yet unlocked and now qualifies. A close friend
	/// qualifies at once. Any other boy qualifies when the stat chosen by his loving type reaches
	/// `lovingParam`; for example, type 2 with param 60 needs Eq of at least 60. The boy's skill,
	/// if set, must also be learned. New records start at `baseLoving` with `isNew` true, and the
	/// red-point check then picks them up.
	/// </summary>
	public void CheckUnlock()
	{
		foreach (var item in AllBoys.Values) 
		{
			if (BoysDictionary.ContainsKey (item.id))
				continue;
			float[] parameters = new float[]{
				player_data.Instance.Iq,
				player_data.Instance.Eq,
				player_data.Instance.Stamination,
				player_data.Instance.Memory,
				player_data.Instance.Imagination,
				player_data.Instance.Charm,
				player_data.Instance.Round_money
			};
			for (int i = 0; i < parameters.Length; i++) {

				if (item.lovingType == (int)LovingType.CloseFriend || 
					(item.lovingType == i + 1 && parameters[i] >= item.lovingParam)){
					if(item.learnedSkill == 0 || skill_manager.InstanceManager.LearnedDictionary.ContainsKey(item.learnedSkill))
					{
						BoyRecord record = new BoyRecord();
						record.loving = item.baseLoving;
						BoysDictionary.Add (item.id, record);
						break;
					}
				}
			}
		}

		CheckRedPoint ();
	}

	public GameObject RedPoint
	{
		get
		{
			if (redPoint == null) 
			{
				redPoint = UIManager.instance.MainMenu_transform.Find ("button_girl/GirlRedPoint").gameObject;
			}
			return redPoint;
		}
	}

	private GameObject redPoint;

	/// <summary>
	/// Only turns the red point on, as soon as one boy is still new. `ShowNewBoy` is what turns it
	/// off.
	/// </summary>
	public void CheckRedPoint()
	{
		var enumerator = BoysDictionary.GetEnumerator ();
		while (enumerator.MoveNext ()) 
		{
			var kv = enumerator.Current;
			if (kv.Value.isNew)
			{
				if (RedPoint) 
				{
					RedPoint.SetActive (true);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Plays the meeting chat of one new boy at a time. Each chat's completion marks that boy as
	/// seen and calls this method again. When no new boy is left, it opens the boys panel and hides
	/// the red point.
	/// </summary>
	public void ShowNewBoy()
	{
		var enumerator = BoysDictionary.GetEnumerator ();
		while (enumerator.MoveNext ()) {
			var kv = enumerator.Current;
			if (kv.Value.isNew) {
				chat_manager.InstanceChatManager.start_chat (AllBoys [kv.Key].meetingChatId, 0, 0, delegate() {
					kv.Value.isNew = false;
					ShowNewBoy ();
				});
				return;
			}
		}
		MessageCenter.sendMessage ("ShowBoysPanel");
		RedPoint.SetActive (false);
	}

	#region Loving

	/// <summary>
	/// Maps each boy_status row id to its [loving_min, loving_max] range.
	/// </summary>
	private void InitStatus()
	{
		status = new Dictionary<int, int[]> ();
		XmlList dataList = ReadXml.GetList ("boy_status");
		foreach (var item in dataList.value) {
			int[] tmp = new int[]{ item.Value.GetInt ("loving_min"), item.Value.GetInt ("loving_max") };
			status.Add (item.Key, tmp);
		}
	}

	/// <summary>
	/// Chooses one invite the boy can send now. An invite qualifies if it has not been used, its
	/// `contain_id` prerequisite (if any) has been used, loving has reached its `base_loving`, and
	/// its besties unlock is 0 or the close-friend event has happened. Invites of the boy's own
	/// type are preferred, and others are used only when none of his own type qualify. Returns 0
	/// when nothing qualifies.
	/// </summary>
	public int GetInvite(BoyData boyData,BoyRecord record)
	{ 
		List<int> containList = new List<int> ();
		List<int> allList = new List<int> ();
		foreach (var item in boyData.inviteId) 
		{
			XmlData data = inviteDataList.Get (item);
			int contain_id = data.GetInt ("contain_id");
			int baseloving = data.GetInt ("base_loving");
			int boytype = data.GetInt("boy_type");
			int besties_unlock_id = data.GetInt ("besties_unlock_id");
			if (record.HadInvites == null ||
			    !record.HadInvites.Contains (item)) {
				if(contain_id == 0 || (record.HadInvites != null && record.HadInvites.Contains(contain_id)))
				{
					if(record.loving >= baseloving)
					{
						if(besties_unlock_id == 0 || CloseFriendSpecialEvent)
						{
							if(boyData.lovingType == boytype)
							{
								containList.Add(item);
							}
							else
							{
								allList.Add(item);
							}
						}
					}
				}
			}
		}
		if (containList.Count == 0 && allList.Count == 0)
			return 0;
		List<int> cur_list = containList.Count == 0 ? allList : containList;
		int index = UnityEngine.Random.Range (0, cur_list.Count);
		return cur_list [index];
	}

	/// <summary>
	/// Returns the `num` non-close-friend boys with the highest loving, highest first. Returns null
	/// when there are too few boys in total or too few that are not close friends.
	/// </summary>
	public List<int> GetMaxLoving(int num)
	{
		if (BoysDictionary.Count < num)
			return null;
		Dictionary<int,BoyRecord> tmp = BoysDictionary.OrderByDescending (o => o.Value.loving).ToDictionary (p => p.Key, o => o.Value);
		List<int> result = new List<int> ();
		int index = 0;
		foreach (var item in tmp) {
			if (AllBoys [item.Key].lovingType != (int)LovingType.CloseFriend) {
				result.Add (item.Key);
				index++;
			}
			if (index >= num)
				break;
		}
		return result.Count == num ? result : null;
	}

	/// <summary>
	/// Rolls 0 to 99. Rolls 31–69 allow events for at most one boy and 71–99 for at most two; every
	/// other roll returns with nothing set. Each unlocked boy who is not a close friend gets one
	/// random event out of those that pass every filter. If more boys than allowed get events,
	/// random boys are dropped until the count fits.
	/// </summary>
	public void CheckEvent()
	{
		if (BoysEvents.Count != 0)
			return;
		int[] credible = new int[]{ 0, 30, 70, MaxLoving };
		int randNo = UnityEngine.Random.Range (0, MaxLoving);
		int triggerType = 0;
		for (int i = 0; i < 3; i++) 
		{
			// The comparisons are strict, so the boundary rolls 0, 30 and 70 never match and leave
			// `triggerType` at 0.
			if (randNo > credible [i] && randNo < credible [i + 1]) 
			{
				triggerType = i;
				break;
			}
		}
		if (triggerType == 0)
			return;
		List<int> boyList = new List<int> ();
		foreach (var item in BoysDictionary) {
			if (AllBoys [item.Key].lovingType == (int)LovingType.CloseFriend)
				continue;
			List<int> eventList = new List<int> ();

			foreach (var item1 in eventDataList.value) 
			{
				XmlData eventData = item1.Value;
				if (item.Value.HadEvents != null &&
				    item.Value.HadEvents.Contains (item1.Key))
					continue;
				if (eventData.GetInt ("contain_id") != 0 && (item.Value.HadEvents == null ||
					!item.Value.HadEvents.Contains (eventData.GetInt ("contain_id")))) 
				{
					continue;
				}
				if (item.Value.loving < eventData.GetInt ("base_loving"))
					continue;
				if (eventData.GetInt ("type") != (int)EventType.Girl
				   && eventData.GetInt ("boy_type") != AllBoys [item.Key].lovingType)
					continue;
				if (eventData.GetInt ("trigger_round") != 0 &&
					player_data.Instance.Round_current != eventData.GetInt ("trigger_round"))
					continue;
				// A girl event goes only to the boy with the second-highest loving. For example,
				// with loving 80, 60 and 40, only the boy at 60 can get it.
				if (eventData.GetInt ("type") == (int)EventType.Girl) 
				{
					List<int> tmpList = GetMaxLoving (2); 
					if (tmpList == null || GetMaxLoving (2) [1] != item.Key)
						continue;
				}
				// porb is divided by 10 and probability takes a percentage, so porb 5 gives a
				// chance of 0.5%.
				if (!NumbercialDesigner.probability (eventData.GetFloat ("porb") / 10f))
					continue;
				eventList.Add(item1.Key);
			}
			if (eventList.Count > 0) {
				BoysEvents.Add (item.Key, syvenex_lib.randomId_inList (eventList));
				boyList.Add(item.Key);
			}
		}
		while (BoysEvents.Count > triggerType) 
		{
			int ownKey = syvenex_lib.randomId_inList (boyList);
			BoysEvents.Remove (ownKey);
			boyList.Remove (ownKey);
		}
		// Sentinel entry, so that `CheckEvent` does not roll again before `CreateEvent` clears the
		// dictionary.
		if (BoysEvents.Count == 0)
			BoysEvents.Add (0, 0);
	}

	/// <summary>
	/// End-of-round update, which does nothing before `girl_open_round`. A boy with no pending
	/// invite draws a new one once `inviteRound` rounds have passed since the last draw; for
	/// example, with a gap of 3 and the last draw at round 10, he draws at round 13. A draw of 0
	/// still resets the round. Each company slot that is set applies the boy's stat bonus again and
	/// adds that slot's loving.
	/// </summary>
	public void OnEndRound()
	{
		if (player_data.Instance.Round_current < player_data.girl_open_round)
			return;
		CheckUnlock ();
		bool hadCloseFriendCompany = false;
		foreach (var item in BoysDictionary) 
		{
			BoyData boyData = AllBoys [item.Key];
			if (item.Value.inviteId == 0 && player_data.Instance.Round_current - item.Value.inviteRound >= boyData.inviteRound) 
			{
				int inviteId = GetInvite (boyData, BoysDictionary [item.Key]);
				BoysDictionary [item.Key].inviteId = inviteId;
				BoysDictionary [item.Key].inviteRound = player_data.Instance.Round_current;
			}
			for (int i = 0; i < 3; i++) {
				if (item.Value.companyTypes [i]) {
					//属性加值
					int companyadd = AllBoys [item.Key].companyAdd;
					switch ((LovingType)AllBoys [item.Key].companyType) {
					case LovingType.Iq:
						player_data.Instance.Iq += companyadd;
						break;
					case LovingType.Eq:
						player_data.Instance.Eq += companyadd;
						break;
					case LovingType.Imagination:
						player_data.Instance.Imagination += companyadd;
						break;
					// Close-friend company raises pressure instead of a stat, and it resets the
					// counter of rounds without that company.
					case LovingType.CloseFriend:
						hadCloseFriendCompany = true;
						player_data.Instance.Pressure += companyadd;
						break;
					case LovingType.Charm:
						player_data.Instance.Charm += companyadd;
						break;
					case LovingType.Memory:
						player_data.Instance.Memory += companyadd;
						break;
					case LovingType.Round_money:
						player_data.Instance.Money += companyadd;
						break;
					case LovingType.Stamination:
						player_data.Instance.Stamination += companyadd;
						break;
					}
					//加亲密值
					int loving_add = companyList.Get (i + 1).GetInt ("loving_add");
					ChangeLoving (item.Key, loving_add);
				}
			}
		}
		if (hadCloseFriendCompany)
			CloseFriendNoCompany = 0;
		else
		{
			CloseFriendNoCompany++;
			Debug.Log (CloseFriendNoCompany + "CloseFriendNoCompany");
			// Queues the close-friend comedy button only at round 30, after 6 or more rounds in a
			// row without close-friend company.
			if (player_data.Instance.Round_current == 30 && CloseFriendNoCompany >= 6)
				action_manager.Instance.add_button_comedy (DEF.CloseFriendEventId);
		}
		CheckEvent ();
		// Runs a second time so that the stat bonuses added this round can unlock boys.
		CheckUnlock ();
	}

	/// <summary>
	/// Adds an action button for each pending event except the sentinel key 0. It then empties
	/// `BoysEvents`, which lets `CheckEvent` roll again.
	/// </summary>
	public void CreateEvent()
	{
		// The end round queues no event buttons and keeps the pending events.
		if (player_data.Instance.Round_current == player_data.end_round)
			return;
		if (BoysEvents == null)
			BoysEvents = new Dictionary<int,int> ();
		foreach (var item in BoysEvents) 
		{
			if (item.Key == 0)
				continue;
			action_manager.Instance.AddBoyEventButton (item.Key, item.Value);
		}
		BoysEvents.Clear ();
	}

	public void AddAlert(begintalkoverAction completeAction)
	{
		// Int `Range` excludes its maximum, so each call adds between 20 and 44.
		alertness += UnityEngine.Random.Range (20, 45);
		open_system.InstanceOpenSystem.AlertTalkInPanel (alertness, completeAction);
	}

	public void AddEvent(int eventId,int boyId)
	{
		if (BoysDictionary [boyId].HadEvents == null)
			BoysDictionary [boyId].HadEvents = new List<int> ();
		BoysDictionary [boyId].HadEvents.Add (eventId);
	}

	/// <summary>
	/// Clears the pending invite so `OnEndRound` can draw again. It also records the invite, so
	/// `GetInvite` skips it from now on and invites that name it as their prerequisite become
	/// eligible.
	/// </summary>
	public void AddInvite(int inviteId,int boyId)
	{
		if (BoysDictionary [boyId].HadInvites == null)
			BoysDictionary [boyId].HadInvites = new List<int> ();
		BoysDictionary [boyId].inviteId = 0;
		BoysDictionary [boyId].HadInvites.Add (inviteId);
	}

	public void ChangeLoving(int boyId,int loving)
	{
		// Capped at 100 only from above. For example, 95 + 10 gives 100, while a negative change
		// can go below 0.
		BoysDictionary [boyId].loving = Mathf.Min(MaxLoving, BoysDictionary [boyId].loving + loving);
	}

	public void LovingEffect(int lovingChange)
	{
		GameObject loving;
		GameObject good = Resources.Load ("UI/Main_ui/chat/spine_loving_good") as GameObject;
		GameObject bad = Resources.Load ("UI/Main_ui/chat/spine_loving_bad") as GameObject;
		// A change of zero counts as bad.
		if (lovingChange > 0)
			loving = UnityEngine.Object.Instantiate (good, UIManager.instance.MainMenu_transform);
		else
			loving = UnityEngine.Object.Instantiate (bad, UIManager.instance.MainMenu_transform);
		GameObject.Destroy (loving, 1f);
	}

	/// <summary>
	/// Drops the singleton and the init flag, so the next `Instance` access builds and loads a
	/// fresh manager.
	/// </summary>
	public void Clear()
	{
		instance = null;
		hadInit = false;
	}

	/// <summary>
	/// Consecutive end rounds without close-friend company; the value is loaded from the save in
	/// `Init`.
	/// </summary>
	public int CloseFriendNoCompany = 0;

	public bool CloseFriendSpecialEvent = false;

	/// <summary>
	/// Unlocks invites that carry a besties unlock id. It also clears the pending invite of the
	/// first close-friend boy found, so he can draw one of those invites in a later round.
	/// </summary>
	public void CloseFriendEvent()
	{
		CloseFriendSpecialEvent = true;
		foreach (var item in BoysDictionary) 
		{
			BoyData boyData = AllBoys [item.Key];
			if(boyData.lovingType == (int)LovingType.CloseFriend)
			{
				item.Value.inviteId = 0;
				break;
			}
		}
	}
	#endregion
}
