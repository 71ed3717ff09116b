/*
 * Shows the "HandOver_Shadow" tooltip while the UI pointer is over this object and removes it on
 * exit; OnMouseExit, which Unity sends through a collider, separately calls hangOverTipsclose.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class hangover_shadow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnMouseOver () {
	}
	void OnMouseExit()
	{
		tips_property_manager.instance.hangOverTipsclose ();
	}
    public void OnPointerEnter(PointerEventData eventData)
    {
        tips_property_manager.instance.panel_tips(ReadXml.GetString("HandOver_Shadow"), this.gameObject,0,0,0,false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tips_property_manager.instance.remove_paneltips();
    }
}
