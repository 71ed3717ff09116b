/*
 * Holds a transition screen with pulsing text until the background is clicked, then plays a Spine
 * animation, fades to black and spawns the birth transition panel. Start fades the background
 * image out, starts the endless text pulse and calls ready to register the click handler. The
 * click hides the text, plays "idle2" once and starts bIenumberator. After five seconds, that
 * coroutine fades the background material back in, turns the image black, creates
 * Panel_transition_birth under the same parent and destroys this panel.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.UI;

public class panel_transition_yiyuanchusheng : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the child named "Text", replacing any value assigned in the Inspector.
    /// </summary>
    public Text desText;
    public void ready()
    {
        gameObject.transform.Find("bg").transform.GetComponent<Button>().onClick.AddListener(delegate
            {
                desText.gameObject.SetActive(false);
                // The listeners are removed on the first click, so the sequence runs only once.
                gameObject.transform.Find("bg").transform.GetComponent<Button>().onClick.RemoveAllListeners();
                // The material alpha drops to zero at once, so the later five-second fade in
                // bIenumberator starts from transparent.
                gameObject.transform.Find("bg").transform.GetComponent<CanvasRenderer>().GetMaterial().DOFade(0, 0);
                lzhspine.change_anim_ui2(transform.Find("spine").GetComponent<SkeletonGraphic>(), transform.Find("spine").GetComponent<SkeletonGraphic>().SkeletonDataAsset, "idle2", false);
                StartCoroutine("bIenumberator");
            });
    }
    IEnumerator bIenumberator()
    {
        print("begin");
        // Gives the idle2 animation five seconds before the screen starts to fade.
        yield return new WaitForSeconds(5);
        print("begin2");
        gameObject.transform.Find("bg").transform.GetComponent<CanvasRenderer>().GetMaterial().DOFade(1, 5).OnComplete(delegate
            {
                // After the material returns to full alpha, the image colour tweens to black over
                // two seconds, and only then is the birth panel created.
                gameObject.transform.Find("bg").transform.GetComponent<Image>().DOColor(Color.black, 2).OnComplete(delegate
                {
                    Instantiate(Resources.Load("UI/transition/Panel_transition_birth"), new Vector3(0, 0, -2), Quaternion.identity, gameObject.transform.parent);
                    Destroy(gameObject);
                });
            });
    }
    public void TextfadeVoid()
    {

        // Each half of the pulse takes one second, and the second half's callback starts the next
        // cycle. The text keeps pulsing between 0.75 and full alpha for as long as the tweens run.
        desText.DOFade(0.75f, 1).OnComplete(delegate
        {
            desText.DOFade(1, 1).OnComplete(delegate
            {
                TextfadeVoid();
            });

        });
    }
    // Use this for initialization
    void Start()
    {
        desText = transform.Find("Text").GetComponent<Text>();
        TextfadeVoid();

        gameObject.transform.Find("bg").transform.GetComponent<Image>().DOFade(0, 1);
        ready();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Restores the material alpha before destroying, because a material fade-out left here
            // would otherwise carry over to whatever shares the material; a running fade stops first.
            transform.Find("bg").GetComponent<CanvasRenderer>().GetMaterial().DOKill();
            transform.Find("bg").GetComponent<CanvasRenderer>().GetMaterial().DOFade(1, 0);
            StopCoroutine("bIenumberator");
            Destroy(gameObject);
        }
    }
}
