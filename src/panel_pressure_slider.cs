/*
 * Drives the pressure bar: Awake caches the slider, its fill image and a Spine effect, registers
 * with player_data, draws the current value and subscribes to refresh and shake messages. Each
 * refresh tweens the slider to the new pressure over one second and tints the fill by a threshold.
 * A pressure_shake message shakes the bar and plays one of two effect animations, whose completion
 * sends close_slider_effect so the listener added in Start hides the effect. OnDestroy removes all
 * three listeners, and hovering shows a pressure tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Spine.Unity;
using UnityEngine.UI;
using DG.Tweening;

public class panel_pressure_slider : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    Color myColor;
    Slider slider;

    Image fill;

    SkeletonGraphic effect;


    void Awake()
    {
        slider = transform.Find("Slider").GetComponent<Slider>();
        fill = slider.transform.Find("Fill Area/Fill").GetComponent<Image>();
        effect = transform.Find("effect").GetComponent<SkeletonGraphic>();

        // Registered in Awake and refreshed immediately, so the bar is correct before any message
        // arrives; updatevalue does not read keyValue, so null is fine.
        player_data.Instance.panel_pressure_slider = gameObject;

        // 初始化时候的赋值

        updatevalue(null);

        MessageCenter.AddMsgListener("refresh_ui_data", updatevalue);

        MessageCenter.AddMsgListener("pressure_shake", shake);


    }

    public void updatevalue(keyValueUpdate keyValue)
    {
        // Pressure is rounded up before scaling, so 80.2 gives 0.81 and turns the fill red, while
        // exactly 80 gives 0.8 and keeps the yellow tint.
        float value = Mathf.CeilToInt(player_data.Instance.Pressure) / 100.0f;

        slider.DOValue(Mathf.CeilToInt(player_data.Instance.Pressure) / 100.0f, 1f);

        if (value > 0.8f)
        {
            fill.color = new Color(1f, 0.4f, 0.4f);
        }
        else
        {
            fill.color = new Color(0.73f, 0.73f, 0.37f);
        }
    }

    public void shake(keyValueUpdate keyValue)
    {
        transform.DOShakeScale(0.6f, new Vector3(0.2f, 0.5f, 0), 10, 90, true);
        effect.gameObject.SetActive(true);
        // Reads keyValue.Key, so pressure_shake must be sent with a payload; "1" plays manyidu_c
        // and any other key plays yali_c.
        if(keyValue.Key == "1")
        {
            lzhspine.change_anim_ui(effect, effect.SkeletonDataAsset, "manyidu_c", false, () => MessageCenter.sendMessage("close_slider_effect"));
        }
        else
        {
            lzhspine.change_anim_ui(effect, effect.SkeletonDataAsset, "yali_c", false, () => MessageCenter.sendMessage("close_slider_effect"));
        }
    }

    void AnimationState_Complete(keyValueUpdate keyValue)
    {
        effect.gameObject.SetActive(false);
    }

    void Start()
    {
        
        MessageCenter.AddMsgListener("close_slider_effect", AnimationState_Complete);
    }

    void OnEnable()
    {

        player_data.Instance.panel_pressure_slider = gameObject;
    }

    void OnDisable()
    {
        player_data.Instance.panel_pressure_slider = gameObject;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        tips_property_manager.instance.panel_tips(ReadXml.GetString("PressureLot"), gameObject, 0, 0, 0, false);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        tips_property_manager.instance.remove_paneltips();
    }
    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("refresh_ui_data", updatevalue);
        MessageCenter.RemoveMsgListener("pressure_shake", shake);
        MessageCenter.RemoveMsgListener("close_slider_effect", AnimationState_Complete);
    }

}
