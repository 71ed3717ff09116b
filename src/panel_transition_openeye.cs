/*
 * Plays a timed fade sequence and then hands over to the next transition panel. Start finds the
 * text and begins FadeVoid, whose tween callbacks chain the steps: the background fades in and
 * out, then a coroutine fades the text in and waits four seconds. Fadeout then darkens the
 * background again, creates Panel_transition_yiyuanchusheng under the same parent and destroys
 * this panel. Escape destroys the panel at any point.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class panel_transition_openeye : MonoBehaviour
{
    private Text desText;

    // Use this for initialization
    void Start()
    {
        desText = transform.Find("word").gameObject.GetComponent<Text>();
        FadeVoid();
    }
    public void FadeVoid()
    {

        // The text starts fully transparent, so it appears only in the last step.
        desText.DOFade(0, 0);
        gameObject.transform.transform.Find("bg").GetComponent<Image>().DOFade(1, 1).OnComplete(delegate
        {
            gameObject.transform.transform.Find("bg").GetComponent<Image>().DOFade(0, 1).OnComplete(delegate
            {
                // The coroutine is started by name, so this string must match the method name.
                StartCoroutine("aIenumberator");

            });
        });

    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Destroy(this.gameObject);
        }
    }
    IEnumerator aIenumberator()
    {
        desText.DOFade(0, 0).OnComplete(delegate
        {
            desText.DOFade(1, 1);
        });
        // The text fades in over one second, which leaves about three more seconds on screen
        // before Fadeout.
        yield return new WaitForSeconds(4);
        Fadeout();
    }

    public void Fadeout()
    {
        gameObject.transform.transform.Find("bg").GetComponent<Image>().DOFade(1, 1).OnComplete(delegate
        {


            // The next panel is created under this panel's parent before this one is destroyed.
            Instantiate(Resources.Load("UI/transition/Panel_transition_yiyuanchusheng"), new Vector3(0, 0, -2), Quaternion.identity, gameObject.transform.parent);
            Destroy(gameObject);

        });
    }

}
