/*
 * Builds one collapsible card in the family record list for a single generation. Init sets the
 * generation label and, unless the record is marked as having none, fills the texts and adds short
 * tip labels into rows under ItemBg2, then grows ItemBg2 to fit the rows used. Clicking the card
 * tweens ItemBg2 in or out and resizes the card. While a tween runs, Update rebuilds the owning
 * panel's grid layout every frame so the neighbouring cards follow the changing height. Awake must
 * run before Init, because Init reads the dictionaries, rows and prefab that Awake fills.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Item_FamilyRecord : MonoBehaviour
{
    private Dictionary<string, Text> mTexts;
    private Dictionary<string, Image> mImages;

    private HorizontalLayoutGroup[] lists;
    private GameObject tip;

    /// <summary>
    /// LineTextNum is the character count per row that CreateTip uses to choose a row; LineHeight
    /// is the height each active row adds to ItemBg2 in SetWidget.
    /// </summary>
    private const int LineTextNum = 30;
    private const int LineHeight = 31;
    private int totalTextNum;

    private RectTransform rect1;
    private RectTransform rect2;

    private RectTransform panelGridRect;

    private Panel_FamilyRecord panel;
    /// <summary>
    /// changing blocks clicks while a tween runs; opened holds the expanded state that the next
    /// click reverses.
    /// </summary>
    private bool changing;
    private bool opened;

    private GameObject haveRecord;
    private GameObject noRecord;

    private float openingTime = 0.5f;

    private void Awake()
    {
        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);

        // Inactive rows are included (true), because CreateTip activates only the rows it actually
        // fills.
        lists = mImages["ItemBg2"].transform.Find("Lists").GetComponentsInChildren<HorizontalLayoutGroup>(true);

        rect1 = GetComponent<RectTransform>();
        rect2 = mImages["ItemBg2"].GetComponent<RectTransform>();

        haveRecord = mImages["ItemBg1"].transform.Find("HaveRecord").gameObject;
        noRecord = mImages["ItemBg1"].transform.Find("NoRecord").gameObject;

        // The tip prefab is loaded once here and cloned for each label in CreateTip.
        tip = Resources.Load("UI/family/Item_FamilyRecordTip") as GameObject;
    }

    private void SetNoRecord()
    {
        haveRecord.SetActive(false);
        noRecord.SetActive(true);
    }

    public void Init(Panel_FamilyRecord panel, FamilyRecord data, int genera)
    {
        mTexts["Generation"].text = string.Format(ReadXml.GetString("FamilyRecord_Generation"), genera);

        // A no-record generation gets only its label: no panel reference, click handler or tips
        // are set, so the card never resizes and Update never rebuilds, since changing stays
        // false.
        if (data.isNoRecord)
        {
            SetNoRecord();
            return;
        }

        this.panel = panel;

        panelGridRect = panel.grid.GetComponent<RectTransform>();

        ScrollRectListener scrollListener = ScrollRectListener.GetGameobject(gameObject);
        scrollListener.SetScrollRect(panel.scroll);

        // Expanding shows ItemBg2, moves it to local y 64 and grows the card by ItemBg2's height
        // plus 12; collapsing moves it to 218 and shrinks it by the same amount. A card of 150
        // with an ItemBg2 of 100 goes to 262 and back to 150. The flags change only in OnComplete,
        // so clicks during the half-second tween are ignored.
        EventTriggerListener.Get(gameObject).onClick = (go) =>
        {
            if (changing)
                return;
            changing = true;

            if (!opened)
            {
                mImages["ItemBg2"].gameObject.SetActive(true);
                mImages["ItemBg2"].transform.DOLocalMoveY(64, openingTime);
                rect1.DOSizeDelta(new Vector2(rect1.sizeDelta.x, rect1.sizeDelta.y + rect2.sizeDelta.y + 12), openingTime).OnComplete(()=>{
                    changing = false;
                    opened = true;
                });
            }
            else
            {
                mImages["ItemBg2"].transform.DOLocalMoveY(218, openingTime);
                rect1.DOSizeDelta(new Vector2(rect1.sizeDelta.x, rect1.sizeDelta.y - rect2.sizeDelta.y - 12), openingTime).OnComplete(() => {
                    changing = false;
                    opened = false;
                });
            }
        };

        mTexts["Name"].text = data.name;
        mTexts["Sex"].text = data.sex == 1 ? ReadXml.GetString("Male") : ReadXml.GetString("Female");
        mTexts["University"].text = data.school;
        mTexts["Job"].text = data.job;

        // A non-negative gaokaoScore adds a lover tip and a score tip; a negative one adds only
        // the leave-home tip. A loverType outside the switch leaves str empty, and a tip is still
        // created with it.
        if (data.gaokaoScore >= 0)
        {
            string str = string.Empty;

            switch (data.loverType)
            {
                case LoverType.Classmate:
                    str = ReadXml.GetString("FamilyRecord_LoverClassmate");
                    break;
                case LoverType.BlindDate:
                    str = ReadXml.GetString("FamilyRecord_LoverBlinddate");
                    break;
                case LoverType.Failed:
                    str = ReadXml.GetString("FamilyRecord_LoverFailed");
                    break;
            }

            CreateTip(str);

            CreateTip(string.Format(ReadXml.GetString("FamilyRecord_GaoKao"), data.gaokaoScore));
        }
        else
        {
            CreateTip(ReadXml.GetString("FamilyRecord_LeaveHome"));
        }

        string info = string.Empty;
        if (data.relationshipCount > 0)
        {
            info = string.Format(ReadXml.GetString("FamilyRecord_Relationship"), data.relationshipCount);
            // Above three relationships the popularity text is prepended to the same label, so a
            // count of 5 still yields a single tip.
            if (data.relationshipCount > 3)
            {
                info = ReadXml.GetString("FamilyRecord_Popularity") + info;
            }
            CreateTip(info);
        }

        // nums and strs are parallel arrays: index i pairs a count with its text key, and only
        // counts above zero produce a tip.
        int[] nums = { data.candidateCount, data.compositionCount, data.starBigAwardCount, data.lotteryRewardCount };
        string[] strs = { "FamilyRecord_Candidate", "FamilyRecord_Composition",
                            "FamilyRecord_Star", "FamilyRecord_Lottery" };
        for (int i = 0; i < nums.Length; i++)
        {
            if (nums[i] > 0)
            {
                CreateTip(string.Format(ReadXml.GetString(strs[i]), nums[i]));
            }
        }

        SetWidget();
    }

    /// <summary>
    /// The row is the running character total, after this string is added, divided by LineTextNum.
    /// With 30 per row, tips of 12 and 20 characters give totals 12 and 32 and land in rows 0 and
    /// 1. The total must stay below 30 times the number of rows, or the index leaves the array.
    /// </summary>
    private void CreateTip(string str)
    {
        totalTextNum += str.Length;
        Transform parent = lists[totalTextNum / LineTextNum].transform;
        parent.gameObject.SetActive(true);
        GameObject go = Instantiate(tip, parent);
        go.transform.Find("Text").GetComponent<Text>().text = str;
    }

    /// <summary>
    /// Adds LineHeight for each active row to ItemBg2's height, so two rows add 62. It must run
    /// after every CreateTip call and before the first expand, which reads rect2's height.
    /// </summary>
    private void SetWidget()
    {
        int count = 0;
        foreach (HorizontalLayoutGroup li in lists)
        {
            if (li.gameObject.activeSelf)
                count++;
        }
        Vector2 v = rect2.sizeDelta;
        v.y += LineHeight * count;
        rect2.sizeDelta = v;
    }

    /// <summary>
    /// Rebuilds the grid's layout every frame while this card's size is tweening.
    /// </summary>
    private void Update()
    {
        if(changing)
            LayoutRebuilder.ForceRebuildLayoutImmediate(panelGridRect);
    }
}
