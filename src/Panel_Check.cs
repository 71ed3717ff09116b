/*
 * Shows a two-button confirmation panel. CheckString carries the title, detail and two button
 * labels. Init writes them into the Text children named after each field and binds a
 * caller-supplied click handler to each button image. Awake runs first and makes the Close image
 * destroy the whole panel. The buttons close nothing unless their handlers do.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct CheckString
{
    public string title;
    public string detail;
    public string button1;
    public string button2;

    public CheckString(string title, string detail, string button1, string button2)
    {
        this.title = title;
        this.detail = detail;
        this.button1 = button1;
        this.button2 = button2;
    }
}

public class Panel_Check : MonoBehaviour
{
    private Dictionary<string, Text> mTexts;
    private Dictionary<string, Image> mImages;

    private CheckString checkStruct = new CheckString();

    private void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);

        // Close works even before Init is called.
        EventTriggerListener.Get(mImages["Close"].gameObject).onClick = delegate (GameObject go) { Destroy(gameObject); };
    }

    public void Init(CheckString checkStruct, EventTriggerListener.VoidDelegate click1, 
                                              EventTriggerListener.VoidDelegate click2)
    {
        this.checkStruct = checkStruct;
        mTexts["Title"].text = checkStruct.title;
        mTexts["Detail"].text = checkStruct.detail;
        mTexts["Button1"].text = checkStruct.button1;
        mTexts["Button2"].text = checkStruct.button2;

        // The handlers are assigned, not added, so a second Init call replaces the first call's
        // handlers.
        EventTriggerListener.Get(mImages["Button1"].gameObject).onClick = click1;
        EventTriggerListener.Get(mImages["Button2"].gameObject).onClick = click2;
    }
}
