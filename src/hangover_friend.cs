/*
 * Shows the "Friend_Tip" text as a tooltip anchored to this object while the pointer is over it
 * and removes it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class hangover_friend : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        tips_property_manager.instance.panel_tips(ReadXml.GetString("Friend_Tip"), this.gameObject,0,0,0,false);

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tips_property_manager.instance.remove_paneltips();
    }

}
