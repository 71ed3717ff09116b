/*
 * Shows one shop row's name, price and optional icon, and stores the row id in the object's name.
 * Hovering selects the item on the shop panel singleton; pressing buys it only when it is already
 * the selected item.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class shop_item : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    public Text NameText;
    public Text DescText;
    public Text MoneyText;

    public void create(int id)
    {

        XmlData data = ReadXml.GetData("shop", id);

        NameText = transform.Find("name").GetComponent<Text>();    
        MoneyText = transform.Find("Image/money").GetComponent<Text>();
        NameText.text = data.GetString("name");
        MoneyText.text = data.GetString("money");
        // An icon value of "0" keeps the default sprite.
        if (data.GetString("icon") != "0")
        {
            this.GetComponent<Image>().sprite = (Sprite)Resources.Load("UI/shop/" + data.GetString("icon"), typeof(Sprite));
        }

        // The pointer handlers parse this name back into the id.
        gameObject.name = id.ToString();

    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // A press buys only if hovering has already selected this item; otherwise it does nothing.
        if (int.Parse(this.gameObject.name) == panel_shop.InstanceShop.current_item_id)
        {
            panel_shop.InstanceShop.buy();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        panel_shop.InstanceShop.current_item_id = int.Parse(this.gameObject.name);
        panel_shop.InstanceShop.show_arrow();
        panel_shop.InstanceShop.showinfo();
    }
}
