/*
 * Hides the child named "cue" when the pointer is released on this button, and can broadcast a
 * "refresh_ui_data" message with no payload. The other pointer handlers and the Unity callbacks
 * are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenu_button_clip : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Sprite BackgroundImage;
    public Sprite BackgroundImage2;
    public Sprite BackgroundImage3;
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The child must be named "cue", or Find returns null here.
        gameObject.transform.Find("cue").gameObject.SetActive(false);

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void refreshui()
    {
        // Every component listening for "refresh_ui_data" redraws from the current data.
        MessageCenter.sendMessage("refresh_ui_data", null);

    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
