/*
 * Runs one boy event popup. Init plays the event's intro chat, waits for a reading time, and then
 * lets the player pick one of three options. A chosen option is paid for from player money,
 * records the event, and changes the boy's loving. For girl-type events it also changes the loving
 * of the boy at index 0 of GetMaxLoving(1). Effect then applies the stat changes, locks the
 * options and types a summary into Result. When typing ends, it applies LovingEffect, mails the
 * summary and destroys the popup. chatOver gates option clicks until the reading time has passed.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Panel_BoyEvent : MonoBehaviour
{
    Dictionary<string, Image> mImages;
    Dictionary<string, Text> mTexts;
    XmlData data;
    GameObject goodEffect;
    GameObject badEffect;

    bool chatOver;

    void Awake()
    {
        mImages = UI.GetImage(transform);
        mTexts = UI.GetText(transform);
    }

    public void Init(int boyId, int eventId)
    {
        data = BoysManager.Instance.eventDataList.Get(eventId);

        // The intro placeholder is filled with the name of the boy at index 0 of GetMaxLoving(1).
        string text = string.Format(data.GetString("intro"), BoysManager.Instance.AllBoys[BoysManager.Instance.GetMaxLoving(1)[0]].name);

        chat_manager.InstanceChatManager.start_chat(BoysManager.Instance.AllBoys[boyId].eventChatId, 0, 0, null, text, transform, string.Empty);

        // Scaling to 1 acts as a timer lasting 0.1 s per intro character, e.g. 40 characters take
        // 4 s. Its completion enables the three option buttons.
        Tweener tweener = transform.DOScale(1f, text.Length * 0.1f).OnComplete(() => {
            chatOver = true;
            for (int i = 1; i < 4; i++)
            {
                mImages["Option" + i].GetComponent<Button>().interactable = true;
            }
        });

        // A left click during the wait runs the rest five times faster, so 2 s left becomes 0.4 s.
        tweener.OnUpdate(() => {
            if (Input.GetMouseButtonDown(0))
            {
                tweener.timeScale = 5f;
            }
        });

        for (int i = 1; i < 4; i++)
        {
            // optionData is declared inside the loop, so each click handler captures its own
            // option row.
            var optionData = BoysManager.Instance.effectDataList.Get(data.GetInt("option" + i));
            mTexts["Option" + i].text = optionData.GetString("name");

            EventTriggerListener.Get(mImages["Option" + i].gameObject).onClick = (GameObject go) =>
            {
                // Handlers are wired immediately, so this check ignores clicks made before the
                // reading time ends.
                if (!chatOver) { return; }

                int cost = optionData.GetInt("money");
                // A cost equal to the current money is accepted and leaves zero.
                if (player_data.Instance.Money - cost >= 0)
                {
                    BoysManager.Instance.AddEvent(eventId, boyId);

                    player_data.Instance.Money -= cost;

                    int boyLoving = optionData.GetInt("cons1");

                    BoysManager.Instance.ChangeLoving(boyId, boyLoving);

                    if (data.GetInt("type") == (int)BoysManager.EventType.Girl)
                    {
                        BoysManager.Instance.ChangeLoving(BoysManager.Instance.GetMaxLoving(1)[0], optionData.GetInt("cons2"));
                    }

                    Effect(optionData, boyLoving, go);
                }
                else
                {
                    TipsManager.instance.AddTips(ReadXml.GetString("MoneyNotEnough"), 1);
                }
            };
        }
    }

    void Effect(XmlData data, int lovingChange, GameObject go)
    {
        player_data.Instance.Iq += data.GetInt("IQ");
        player_data.Instance.Eq += data.GetInt("EQ");
        player_data.Instance.Memory += data.GetInt("memory");
        player_data.Instance.Stamination += data.GetInt("stamination");
        player_data.Instance.Charm += data.GetInt("charm");
        player_data.Instance.Imagination += data.GetInt("imagination");
        player_data.Instance.Wisdom += data.GetInt("wisdom");

        MessageCenter.sendMessage("refresh_ui_data", null);

        // Every option is disabled and unhooked so only one choice counts; the clicked button is
        // then made interactable again, so it alone keeps the normal button state.
        for (int i = 1; i < 4; i++)
        {
            mImages["Option" + i].GetComponent<Button>().interactable = false;
            EventTriggerListener.Get(mImages["Option" + i].gameObject).onClick = null;
        }

        go.GetComponent<Button>().interactable = true;

        // valueFloat and valueStr must stay in the same order. Each nonzero entry adds a localized
        // name and a signed value followed by two spaces, so IQ 2 and Charm -1 give the IQ name
        // with "+2  " and the Charm name with "-1  ".
        float[] valueFloat = new float[] { data.GetInt("IQ"), data.GetInt("EQ"), data.GetInt("memory"), data.GetInt("stamination"), data.GetInt("charm"), data.GetInt("imagination"), data.GetInt("wisdom") };
        string[] valueStr = new string[] { "IQ", "EQ", "Memory", "Stamination", "Charm", "Imagination", "Wisdom" };
        string valueString = string.Empty;

        for (int i = 0; i < valueFloat.Length; i++)
        {
            if (valueFloat[i] != 0)
            {
                string value = string.Empty;
                if (valueFloat[i] > 0)
                {
                    value += "+";
                }
                valueString += ReadXml.GetString(valueStr[i]) + value + valueFloat[i] + "  ";
            }
        }

        // With no stat changes, the empty text is set instantly and the popup closes without the
        // 1.5 s typing delay.
        float endPlay = valueString == string.Empty ? 0 : 1.5f;
        mTexts["Result"].DOText(valueString, endPlay).OnComplete(() => {
            BoysManager.Instance.LovingEffect(lovingChange);
            emailbox.InstanceEmailbox.Addemail(valueString);
            Destroy(this.gameObject);
        });

    }
}
