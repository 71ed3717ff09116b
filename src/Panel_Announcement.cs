/*
 * Announcement panel. `Awake` finds the list, loads the item prefab and wires the confirm button
 * to destroy the panel. `Start` adds one `Item_Announcement` for each row of the "annoucement"
 * table and then shows the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Announcement : MonoBehaviour {

	private Dictionary<string, Text> mTexts;
	private Dictionary<string, Image> mImages;
	private Transform list;
	private GameObject announcementItem;
	private CanvasGroup group;

	void Awake()
	{
		mTexts = UI.GetText (transform);
		mImages = UI.GetImage (transform);
		list = mImages ["Bg"].transform.Find ("Scroll View/Viewport/List");
		announcementItem = Resources.Load("UI/announcement/Item_Announcement") as GameObject;
		group = GetComponent<CanvasGroup> ();
		EventTriggerListener.Get (mImages ["Comfirm"].gameObject).onClick = delegate(GameObject go) {
			Destroy (this.gameObject);
		};
	}

	void Start () {
		Refresh ();
		StartCoroutine (Show ());
	}

	public void Refresh()
	{
		foreach (var item in ReadXml.GetList("annoucement").value.Values) {
			Item_Announcement data = Instantiate (announcementItem, list).GetComponent<Item_Announcement> ();
			data.Init (item);
		}
	}

	/// <summary>
	/// Yielding once waits a single frame, so the alpha is set to 1 one frame after the items from
	/// `Refresh` are created.
	/// </summary>
	IEnumerator Show()
	{
		yield return 1;
		group.alpha = 1;
	}
}
