/*
 * Closes the opening notice: clicking the gonggao button fades its text out over two seconds and
 * then destroys this whole object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
public class panel_open : MonoBehaviour
{



    void Start()
    {
        gameObject.transform.Find("gonggao").GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.transform.Find("gonggao").transform.Find("Text").gameObject.GetComponent<Text>().DOFade(0, 2).OnComplete(() =>
            {
                Destroy(gameObject.transform.gameObject);
            });
        });
    }

    void Update()
    {

    }
   
}
