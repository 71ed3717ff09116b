/*
 * One announcement entry. It shows the row's title unless the title is "-1", and its detail text
 * has the build number formatted into it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Item_Announcement : MonoBehaviour {

	private Dictionary<string, Text> mTexts;
	private Transform list;
	private GameObject announcementItem;

	void Awake()
	{
		mTexts = UI.GetText (transform);
	}

	public void Init(XmlData data)
	{
		if (data.GetString ("title") != "-1")
		{
			mTexts ["Title"].gameObject.SetActive (true);
			mTexts ["Title"].text = data.GetString ("title");
		}
		// The "desc2" text is chosen when a `wegame` instance exists; otherwise "desc" is used.
		String opt = wegame.Instance != null ? "desc2" : "desc";
		mTexts ["Detail"].text = string.Format(data.GetString(opt), DEF.BuildNumber);
	}
		
}
