/*
 * Shows the localized wisdom description as a tooltip while the pointer is over this object and
 * removes it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class panel_wisdom : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public void OnPointerEnter(PointerEventData eventData)
    {
        tips_property_manager.instance.panel_tips(ReadXml.GetString("WisdomDesc"), gameObject, 0, 0, 0, false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {

        tips_property_manager.instance.remove_paneltips();
    }
}
