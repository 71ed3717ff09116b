/*
 * Gives a UI element press and hover feedback through pointer events. Pressing shrinks it to 90
 * percent, and releasing restores full size and plays a click sound. When isLight is set, hovering
 * swaps in a highlight material loaded from Resources, and leaving removes it. Every handler acts
 * only while the element is usable: an interactable Button, or, when there is no Button, an Image
 * that accepts raycasts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按钮按下点击效果
/// 
/// 使用步骤：
/// 1.将脚本挂在需要变色的物体上
/// 2.放大系数0.9可调整
/// 3.button控件和image控件都可使用
/// </summary>
public class button_effect : MonoBehaviour 
{
    private Image mImage;
    private Button mButton;
    private Material lightMaterial;

    public bool isLight = true;
    public string materialName = "ButtonEffect";
    public GameObject TipsGameObject;

    private void Awake()
    {
        mImage = GetComponent<Image>();
        mButton = GetComponent<Button>();
        //灰色按钮，不为灰色按钮动态加载资源
        lightMaterial = Resources.Load("Material/" + materialName) as Material;

        EventTriggerListener.Get(this.gameObject).onDown += OnDown;
        EventTriggerListener.Get(this.gameObject).onUp += OnUp;
        EventTriggerListener.Get(this.gameObject).onExit += OnExit;
        EventTriggerListener.Get(this.gameObject).onEnter += OnEnter;
    }

    //按钮点击效果
    private void OnDown(GameObject go)
    {
        if ((mButton && mButton.interactable) || (!mButton && mImage.raycastTarget))
        {
            // A zero duration makes the tween jump straight to the pressed scale instead of
            // animating.
            transform.DOScale(new Vector3(0.90f, 0.90f, 1), 0.0f);
        }
    }

    private void OnUp(GameObject go)
    {
        if ((mButton && mButton.interactable) || (!mButton && mImage.raycastTarget))
        {
            transform.DOScale(new Vector3(1, 1, 1), 0.0f);
            audio_manager.InstanceAudioManager.PlayAudio("click_button");
        }
    }

    //按钮退出效果
    private void OnExit(GameObject go)
    {
        if (isLight)
        {
            if ((mButton && mButton.interactable) || (!mButton && mImage.raycastTarget))
            {
                transform.DOScale(new Vector3(1, 1, 1), 0.0f);
                mImage.material = null;
            }
        }
    }

    //光影效果
    private void OnEnter(GameObject go)
    {
        if (isLight)
        {
            if ((mButton && mButton.interactable) || (!mButton && mImage.raycastTarget))
            {
                mImage.material = lightMaterial;
            }
        }
    }
}
