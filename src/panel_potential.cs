/*
 * Shows the potential requirement tooltip, anchored to this object, while the pointer hovers over
 * it, and removes the tooltip when the pointer leaves; the empty Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class panel_potential : MonoBehaviour, IPointerEnterHandler , IPointerExitHandler {


    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        tips_property_manager.instance.panel_tips(ReadXml.GetString("Naodong_NeedPotentiality"), gameObject, 0, 0, 0, false);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        tips_property_manager.instance.remove_paneltips();

    }
}
