/*
 * Shows a hover tip for the money display and removes it when the pointer leaves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class panel_money : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    void Start()
    {
        
    }
    void Update()
    {

    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        string str;
        // The record manager decides between the father and mother description keys, and the
        // per-round money value is formatted into that text.
        if (record_manager.InstanceManagerRecord.IsFather())
            str = "MoneyFatherDesc";
        else
            str = "MoneyMatherDesc";
        tips_property_manager.instance.panel_tips(string.Format(ReadXml.GetString(str), player_data.Instance.Round_money), gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tips_property_manager.instance.remove_paneltips();
    }
}
