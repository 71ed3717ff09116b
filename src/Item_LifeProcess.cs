/*
 * Shows one slot of the life-process plan list and lets the player reorder slots by dragging or
 * clear a slot by clicking it. Each slot's content comes from
 * lifeprocess_manager.PlanLifeprocesses at the slot's sibling index, so sibling order and that
 * array must stay in step. During a drag the item is lifted out to mainParent while a shared
 * placeholder named "Null" holds its place under mParent. OnDrag moves the placeholder to the slot
 * under the pointer, and OnEndDrag drops the item into that slot. DragEnd then writes every slot's
 * id back to the manager in the new order.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Item_LifeProcess : MonoBehaviour
{

    /// <summary>
    /// Lookups keyed by child name; this class reads the keys "Bg", "Index", "Name", "Image" and
    /// "Circle".
    /// </summary>
    private Dictionary<string, Text> mTexts;
    private Dictionary<string, Image> mImages;

    private Sprite emptySprite;
    private Sprite planedSprite;

    /// <summary>
    /// mParent is the list container whose children are the slots; mainParent is its parent, which
    /// holds the dragged item and the idle placeholder.
    /// </summary>
    private Transform mParent;
    private Transform mainParent;

    private RectTransform rectTransform;

    private Vector3 dir;
    private GameObject effect;

    private float parentDir;

    /// <summary>
    /// True while id is 0; SetIndex reads it to decide whether to show a number.
    /// </summary>
    public bool isEmpty = true;

    private Transform nullObject;

    private Panel_plan panel;

    /// <summary>
    /// Life-process id shown here; 0 means the slot is empty.
    /// </summary>
    private int id;
    private Material lightMaterial;

    private float top = 400f;
    private float bottom = -300f;

    private void Awake()
    {
        // The placeholder carries this component too, but it skips all setup, so its dictionaries
        // and parents stay null.
        if (gameObject.name == "Null")
            return;

        mParent = transform.parent;
        mainParent = transform.parent.parent;

        parentDir = mainParent.position.y - mParent.position.y;

        mTexts = UI.GetText(transform);
        mImages = UI.GetImage(transform);

        emptySprite = Resources.Load("UI/panel_plan/plan_nolifeprocess", typeof(Sprite)) as Sprite;
        planedSprite = Resources.Load("UI/panel_plan/plan_lifeprocess", typeof(Sprite)) as Sprite;

        effect = Resources.Load("spine/show_plan_click/show_plan_click") as GameObject;

        rectTransform = this.GetComponent<RectTransform>();

        // The single placeholder shared by all slots; it is found by name under mainParent and
        // only sits under mParent during a drag.
        nullObject = mainParent.Find("Null");

        lightMaterial = Resources.Load("Material/ButtonEffect") as Material;

        // Drag callbacks are registered on this object's listener with DragDir.Y, and a click on
        // the Bg button clears the slot.
        EventTriggerListener.Get(gameObject).SetDir(DragDir.Y);
        EventTriggerListener.Get(gameObject).onBeginDrag = OnBeginDrag;
        EventTriggerListener.Get(gameObject).onDrag = OnDrag;
        EventTriggerListener.Get(gameObject).onEndDrag = OnEndDrag;

        mImages["Bg"].GetComponent<Button>().onClick.AddListener(() => OnClick());
    }

    public void Init(Panel_plan panel)
    {
        this.panel = panel;
        // Fills the slot from the manager array at its current sibling index, without the click
        // effect.
        Planed(false);
    }

    /// <summary>
    /// 开始拖拽时，将此item的父亲设为mainParent
    /// 
    /// 同时 将nullObject放到mParent下，占据此item原来的位置
    /// 
    /// </summary>
    void OnBeginDrag(GameObject go)
    {
        // The index is saved before reparenting, because moving the item out of mParent shifts its
        // siblings' indices.
        lastIndex = transform.GetSiblingIndex();

        mImages["Bg"].raycastTarget = false;

        transform.parent = mainParent;

        nullObject.parent = mParent;
        // The placeholder takes the item's old index, so the other slots keep their positions
        // while the item is lifted.
        nullObject.SetSiblingIndex(lastIndex);
        nullObject.gameObject.SetActive(true);

        // A zero duration applies the 0.9 scale at once; DragEnd sets it back to 1.
        transform.DOScale(new Vector3(0.9f, 0.9f, 1), 0);
    }

    /// <summary>
    /// 清除所有item的材质，然后根据当前位置移动nullObject
    /// </summary>
    void OnDrag(GameObject go)
    {
        // The dragged item is under mainParent now, so this list holds the remaining slots plus
        // the active placeholder.
        Item_LifeProcess[] items = mParent.GetComponentsInChildren<Item_LifeProcess>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name != "Null")
            {
                items[i].mImages["Bg"].material = null;
            }
        }

        for (int i = 0; i < items.Length; i++)
        {
            // The dragged item's height is compared with each slot's height, from the top of the
            // list down.
            float y = transform.localPosition.y;

            // 当前位置已经超过了此item的中心位置了
            //
            if (i == 0)
            {
                // Above the first slot always selects slot 0.
                if (y > items[i].transform.localPosition.y)
                {
                    Dragging(i);
                    break;
                }
            }

            // A slot matches when the item is between 65.5 below and 35.5 above it; for example, a
            // slot at -100 matches item heights from -165.5 to -64.5.
            if (y - items[i].transform.localPosition.y <= 35.5f && y - items[i].transform.localPosition.y >= -65.5f)
            {
                Dragging(i);
                break;
            }

            // If no slot matched, the placeholder goes to the last index.
            if (i == items.Length - 1)
            {
                Dragging(i);
                break;
            }
        }
    }

    /// <summary>
    /// 遍历item后，发现，当前位置已经超过了此item的中心位置了，
    /// 那么交换位置
    /// </summary>
    /// <param name="i"></param>
    private void Dragging(int i)
    {
        // When child i is already the placeholder, its position is left as it is.
        if (mParent.GetChild(i).name != "Null")
        {
            nullObject.SetSiblingIndex(i);
        }
    }

    private int lastIndex;
    void OnEndDrag(GameObject go)
    {
        Item_LifeProcess[] items = mParent.GetComponentsInChildren<Item_LifeProcess>();

        // The placeholder's index is read before it goes back to mainParent, because after that
        // the index no longer points into the list.
        int nullIndex = nullObject.GetSiblingIndex();
        nullObject.gameObject.SetActive(false);
        nullObject.parent = mainParent;

        DragEnd(nullIndex);

        mImages["Bg"].raycastTarget = true;
        // The label is rebuilt from the new sibling index, 1-based.
        mTexts["Index"].text = (transform.GetSiblingIndex() + 1).ToString();
    }

    void DragEnd(int i)
    {
        transform.parent = mParent;

        // The item takes the index the placeholder just left, which keeps the other slots in their
        // shown order.
        transform.SetSiblingIndex(i);

        transform.DOScale(new Vector3(1, 1, 1), 0);

        // This loop reads six children, so mParent must then hold at least six slots, each with
        // this component.
        for (int k = 0; k < 6; k++)
        {
            var item = mParent.GetChild(k).GetComponent<Item_LifeProcess>();

            item.mImages["Bg"].material = null;

            // The manager array is rewritten in sibling order so that it matches the list as
            // shown.
            lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses[k] = item.id;

            panel.items[k].SetIndex();

        }
    }

    public void OnClick()
    {
        // The manager slot at this item's position is set to 0 before the panel rebuilds its
        // items.
        int removeIndex = transform.GetSiblingIndex();
        lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses[removeIndex] = 0;
        Empty();

        panel.init_plan_item();
    }

    public void Empty()
    {
        id = 0;
        isEmpty = true;

        // With raycasts off, the Bg button no longer takes clicks in an empty slot.
        mImages["Bg"].raycastTarget = false;

        mTexts["Index"].text = string.Empty;
        mTexts["Name"].text = string.Empty;

        mImages["Bg"].sprite = emptySprite;
        mImages["Image"].gameObject.SetActive(false);
        mImages["Circle"].gameObject.SetActive(false);
    }

    public void Planed(bool isShow = false)
    {
        int index = transform.GetSiblingIndex();
        // A 0 in the manager array means the slot holds no life process.
        if (lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses[index] == 0)
        {
            Empty();
            return;
        }

        isEmpty = false;

        id = lifeprocess_manager.InstanceLifeprocessManager.PlanLifeprocesses[index];
        var lp = lifeprocess.create(id);

        mTexts["Index"].text = (index + 1).ToString();
        mTexts["Name"].text = lp.Name;

        mImages["Bg"].sprite = planedSprite;
        mImages["Image"].gameObject.SetActive(true);

        // The icon path is built from the "Image" field of this id's row in the "lifeprocess"
        // table.
        mImages["Image"].sprite = Resources.Load("UI/Main_ui/icon/" + ReadXml.GetData("lifeprocess", id).GetString("Image"), typeof(Sprite)) as Sprite;

        mImages["Bg"].raycastTarget = true;

        if (isShow)
        {
            // The click effect is a child of this slot and is destroyed after 0.4 seconds.
            var obj = Instantiate(effect, transform);
            Destroy(obj, 0.4f);
        }

    }

    public void SetCircleShow(bool show)
    {
        mImages["Circle"].gameObject.SetActive(show);
    }

    public bool GetCircleActive()
    {
        return mImages["Circle"].gameObject.activeSelf;
    }

    public void SetIndex()
    {
        // Shows the 1-based sibling index, or blank for an empty slot.
        if (!isEmpty)
            mTexts["Index"].text = (transform.GetSiblingIndex() + 1).ToString();
        else
            mTexts["Index"].text = string.Empty;
    }

}
