/*
 * Resizes a panel and its child "mask" vertically by a factor and shifts both to compensate, and
 * fades the panel's Image between full alpha and 0.3 as the pointer enters and leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class emailbox_mask : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{

    public GameObject MaskGameObject;
    private RectTransform normalRectTransform;
    private RectTransform maskRectTransform;

    public Color myColor;
    // Use this for initialization
    void Start()
    {

        MaskGameObject = this.gameObject.transform.Find("mask").gameObject;
        RectTransform rect = this.gameObject.GetComponent<RectTransform>();
        RectTransform rectmask = MaskGameObject.GetComponent<RectTransform>();
        myColor = this.gameObject.GetComponent<Image>().color;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Height is scaled first and the shift uses the new height: a factor of 0.5 on 200 gives 100
    /// and moves down 50, and a factor of 2 on 100 gives 200 and moves up 50, so shrinking by 0.5
    /// then growing by 2 returns the panel to its start. The child mask gets the same change from
    /// its own size.
    /// </summary>
    public void shensuo(float values)
    {

        normalRectTransform = this.gameObject.GetComponent<RectTransform>();
        normalRectTransform.sizeDelta = new Vector2(normalRectTransform.sizeDelta.x, normalRectTransform.sizeDelta.y * values);
        if (values >= 1)
        {
            normalRectTransform.anchoredPosition = new Vector2(normalRectTransform.anchoredPosition.x, normalRectTransform.anchoredPosition.y + normalRectTransform.sizeDelta.y / 4);
        }
        else
        {
            normalRectTransform.anchoredPosition = new Vector2(normalRectTransform.anchoredPosition.x, normalRectTransform.anchoredPosition.y - normalRectTransform.sizeDelta.y / 2);
        }

        maskRectTransform = this.gameObject.transform.Find("mask").GetComponent<RectTransform>();
        maskRectTransform.sizeDelta = new Vector2(maskRectTransform.sizeDelta.x, maskRectTransform.sizeDelta.y * values);
        if (values >= 1)
        {
            maskRectTransform.anchoredPosition = new Vector2(maskRectTransform.anchoredPosition.x, maskRectTransform.anchoredPosition.y + maskRectTransform.sizeDelta.y / 4);
        }
        else
        {
            maskRectTransform.anchoredPosition = new Vector2(maskRectTransform.anchoredPosition.x, maskRectTransform.anchoredPosition.y - maskRectTransform.sizeDelta.y / 2);
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // The third argument makes the fade ignore Time.timeScale, so it still runs while the game
        // is paused.
        this.GetComponent<Image>().CrossFadeAlpha(1f, 0.3f, true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.GetComponent<Image>().CrossFadeAlpha(0.3f, 0.3f, true);
    }


}
