/*
 * Keeps the parent-dream slider in step with player_data. Each UI refresh tweens the slider to the
 * current value and recolours its fill. A shake message plays a scale shake and one of two Spine
 * animations on the effect child, and the close message hides that child again. Awake subscribes
 * to the three messages and OnDestroy unsubscribes from the same three; hovering shows a text tip.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class panel_parentdream_slider : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    Color myColor;

    public void updatevalue(keyValueUpdate keyValue)
    {
        // Parentdream is rounded up and divided by 100, and the slider moves there over one
        // second, so 19.2 becomes 20 and then 0.2.
        gameObject.transform.Find("Slider").GetComponent<Slider>().DOValue(Mathf.CeilToInt(player_data.Instance.Parentdream) / 100f, 1);
        // The colour follows the value the tween moves to.
        if (Mathf.CeilToInt(player_data.Instance.Parentdream) / 100f < 0.2f)
        {
            // Under 0.2, such as 19 giving 0.19, the fill turns reddish.
            gameObject.transform.Find("Slider").gameObject.transform.Find("Fill Area").gameObject.transform.Find("Fill").gameObject.transform.GetComponent<Image>().color = new Color(1, 0.4f, 0.4f);
        }
        else
        {
            // At 0.2 and above the fill is orange.
            gameObject.transform.Find("Slider").gameObject.transform.Find("Fill Area").gameObject.transform.Find("Fill").gameObject.transform.GetComponent<Image>().color = new Color(0.929f, 0.58f, 0.16f);
        }
    }

    #region 震动效果
    public void shake(keyValueUpdate keyValue)
    {
        // Shakes the scale for 0.6 seconds with strength 0.2 on x and 0.5 on y, 10 vibrations,
        // randomness 90 and fade out.
        gameObject.transform.DOShakeScale(0.6f, new Vector3(0.2f, 0.5f, 0), 10, 90, true);


        // The effect child stays visible until close_slider_effect reaches
        // AnimationState_Complete.
        gameObject.transform.Find("effect").gameObject.SetActive(true);


        // The key is compared with the string "1": that key plays manyidu_c and any other plays
        // yali_c, each once, and both send close_slider_effect on completion.
        if (keyValue.Key == 1.ToString())
        {
            lzhspine.change_anim_ui(gameObject.transform.Find("effect").gameObject.GetComponent<Spine.Unity.SkeletonGraphic>(), gameObject.transform.Find("effect").gameObject.GetComponent<Spine.Unity.SkeletonGraphic>().SkeletonDataAsset, "manyidu_c", false, () => MessageCenter.sendMessage(Message_type.close_slider_effect));
        }
        else
        {
            lzhspine.change_anim_ui(gameObject.transform.Find("effect").gameObject.GetComponent<Spine.Unity.SkeletonGraphic>(), gameObject.transform.Find("effect").gameObject.GetComponent<Spine.Unity.SkeletonGraphic>().SkeletonDataAsset, "yali_c", false, () => MessageCenter.sendMessage(Message_type.close_slider_effect));
        }
    }
    private void AnimationState_Complete(keyValueUpdate aKeyValueUpdate)
    {
        gameObject.transform.Find("effect").gameObject.SetActive(false);
    }
    #endregion
    private void OnEnable()
    {
        player_data.Instance.panel_parentdream_slider = gameObject;
    }
    private void OnDisable()
    {
        player_data.Instance.panel_parentdream_slider = gameObject;
    }
    void Awake()
    {
        // Called once so the slider is set before the first refresh message; the argument is not
        // read.
        updatevalue(null);
        MessageCenter.AddMsgListener(Message_type.refresh_ui_data, updatevalue);
        MessageCenter.AddMsgListener(Message_type.parentdream_shake,shake);
        MessageCenter.AddMsgListener(Message_type.close_slider_effect, AnimationState_Complete);
    }
    void Update()
    {

    }
    public void OnPointerEnter(PointerEventData eventData)
    {


        tips_property_manager.instance.panel_tips(ReadXml.GetString("ParentDreamDesc"), gameObject);

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tips_property_manager.instance.remove_paneltips();
    }
    private void OnDestroy()
    {
        // Removes the three subscriptions made in Awake.
        MessageCenter.RemoveMsgListener(Message_type.refresh_ui_data, updatevalue);
        MessageCenter.RemoveMsgListener(Message_type.parentdream_shake, shake);
        MessageCenter.RemoveMsgListener(Message_type.close_slider_effect, AnimationState_Complete);
    }

}
