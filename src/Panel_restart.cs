/*
 * Asks for a save name, then either creates a new record or renames one whose name is empty, and
 * opens the details panel for it. Init stores the list panel so quitting can show it again, and
 * SetNullName switches to rename mode before the player confirms. restart checks the input against
 * banned words and existing names, and on failure it shows a tip and shakes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Panel_restart : MonoBehaviour
{
	public GameObject GatemenuGameObject;

	Text InputText;
    Text tipText;
    GameObject nullName;
    GameObject quit;
    GameObject confirm;
    GameObject giveNameButton;
    rail.IRailUtils railUtils;

    private GameObject recordPanel;
    record curRecord;
    private GameObject continuePanel;
    /// <summary>
    /// Takes the list panel that was hidden when this panel opened, so quitting can show it again.
    /// </summary>
    public void Init(GameObject panel)
    {
        recordPanel = panel;
    }
    private void Awake()
    {
        InputText = transform.Find("Panel/InputField/Text").GetComponent<Text>();
        tipText = transform.Find("Text").GetComponent<Text>();
        nullName = transform.Find("Panel/Text_GiveName").gameObject;
        quit = transform.Find("Panel/quit").gameObject;
        confirm = transform.Find("Panel/confirm").gameObject;
        giveNameButton = nullName.transform.Find("Button_GiveName").gameObject;
        continuePanel = Resources.Load("UIpanel/Panel_newgame") as GameObject;
    }
    public void SetNullName(record rec)
    {
        curRecord = rec;
        // restart later reads whether this label is active to choose renaming over creating, so it
        // must be set before the player confirms.
        nullName.SetActive(true);
        quit.SetActive(false);
        confirm.SetActive(false);
    }
    public void restart()
    {
        if (InputText.text.Length > 0)
        {
            if (!panel_name_banword.Instance.onvaluechange(InputText.text))
            {
                //当前内容包含违禁词，请重新输入
                print("当前内容包含违禁词，请重新输入");
                tipText.text = ReadXml.GetString("Record_Ban");
                tipText.gameObject.SetActive(true);
                // Shakes for 0.8 seconds with up to 20 units of horizontal travel and 10
                // vibrations.
                transform.DOShakePosition(0.8f, new Vector3(20, 0, 0), 10);
                return;
            }
            if (!CheckSameName(InputText.text))
            {
                //存档名已存在，请重新输入
                tipText.text = ReadXml.GetString("Record_SameName");
                tipText.gameObject.SetActive(true);
                transform.DOShakePosition(0.8f, new Vector3(20, 0, 0), 10);
                return;
            }
            else
            {
                if (nullName.activeSelf)
                {
                    // Renames the record picked in the list; curRecord stays the object that was
                    // passed to SetNullName.
                    record_manager.InstanceManagerRecord.ChangeName(curRecord.Name, InputText.text);
                }
                else
                {
                    record_manager.InstanceManagerRecord.create_data(InputText.text);
                    // The created record is read back through CurrentRecord, flagged, and kept for
                    // the details panel.
                    record_manager.InstanceManagerRecord.CurrentRecord.is_restart = true;
                    curRecord = record_manager.InstanceManagerRecord.CurrentRecord;
                }
                panel_startgames continuePanelSD = Instantiate(continuePanel, UIManager.instance.Canvas_transform).GetComponent<panel_startgames>();
                // No list panel is passed here, so when the details panel closes it builds a fresh
                // list instead of showing the old one again.
                continuePanelSD.refresh_data(curRecord);
                //说好的，有输入就直接销毁
                Destroy(gameObject);
            }
        }
        
    }
    /// <summary>
    /// Returns true when the name is unused; the match is exact and case-sensitive.
    /// </summary>
    bool CheckSameName(string str)
    {
        foreach (record rec in record_manager.InstanceManagerRecord.RecordsList)
        {
            if (str == rec.Name)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Cuts str to a width of len where chars above 255 count as 2 and others as 1; e.g. len 4
    /// gives "abcd" from "abcdef", and two wide chars fill it.
    /// </summary>
    public string GetSubString(string str, int len)
    {
        int length = str.Length;

        // If every char were wide the string would still fit, so it is returned whole.
        if (length * 2 <= len)
        {
            return str;
        }

        if (length > len)
        {
            str = str.Substring(0, len);
            length = len;
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        char[] ch = str.ToCharArray();
        int tLen = 0;
        // Width is checked before a char is counted, so a wide char that starts one short of len
        // is still kept: "a中" with len 2 returns both chars.
        for (int i = 0; i < length; i++)
        {
            if (tLen >= len)
            {
                break;
            }

            if (System.Convert.ToInt32(ch[i]) > 255)
            {
                tLen += 2;
            }
            else
            {
                tLen++;
            }

            sb.Append(ch[i]);
        }
        return sb.ToString();
    }

    // Use this for initialization
    void Start()
	{
        lib_ui.open_panel(this.gameObject);
        transform.transform.Find("Text").gameObject.SetActive(false);
        EventTriggerListener.Get(transform.Find ("Panel/quit").gameObject).onClick = (GameObject go) =>
        {
            Destroy(this.gameObject);
            // Unity's object test is false for null or destroyed objects, so a list panel
            // destroyed in the meantime is skipped.
            if (recordPanel)
            {
                recordPanel.SetActive(true);
            }
        };

    }

	// Update is called once per frame
	void Update()
	{
	}
}
