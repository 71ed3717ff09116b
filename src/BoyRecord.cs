/*
 * Per-save progress for one unlocked boy, stored in the save record and changed in place by
 * `BoysManager`.
 */
using System.Collections.Generic;

public class BoyRecord 
{
	public int loving;
	public int inviteRound;
	/// <summary>
	/// Pending invite id; 0 means none is pending, so a new invite can be drawn.
	/// </summary>
	public int inviteId;
	public List<int> HadInvites;
	public List<int> HadEvents;
	public bool isNew = true;
	/// <summary>
	/// Three company slots; slot i uses row i+1 of the boy_company table.
	/// </summary>
	public bool[] companyTypes = new bool[3];
}
