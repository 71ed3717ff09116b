/*
 * Plays the birth intro. Start hides the caption texts, plays a Spine clip on the comic that
 * depends on the player's sex, and types the Birth string. Only after that does it show the
 * jiantou child and let a click on the panel's Button destroy the panel. self_word is a separate
 * chained sequence: it fades two captions in and out, then shows the comic, types the same string
 * and destroys the panel three seconds later.
 */
using System;
using System.Xml.Serialization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class Panel_transition_birth : MonoBehaviour {
    static TweenCallback qd;
    public void self_word()
    {
        // A zero-duration fade sets alpha to 0 at once, so both captions start invisible before
        // their 2 s fade-ins.
        transform.Find("word").gameObject.GetComponent<Text>().DOFade(0, 0);
        transform.Find("word2").gameObject.GetComponent<Text>().DOFade(0, 0);
        transform.Find("word").gameObject.GetComponent<Text>().DOFade(1, 2).OnComplete(delegate {
            transform.Find("word2").gameObject.GetComponent<Text>().DOFade(0, 0);
            transform.Find("word2").gameObject.GetComponent<Text>().DOFade(1, 2).OnComplete(delegate {
                transform.Find("word2").gameObject.GetComponent<Text>().DOFade(0, 2).OnComplete(delegate {
                    transform.Find("word").gameObject.SetActive(false);
                    transform.Find("word2").gameObject.SetActive(false);
                    transform.Find("comic").gameObject.SetActive(true);

                    transform.Find("Text").gameObject.SetActive(true);
                    transform.Find("Text").gameObject.GetComponent<Text>().DOText(ReadXml.GetString("Birth"), 1).OnComplete(delegate {
                        Destroy(gameObject, 3f);
                    });
                });
                // This fade-out starts in the same callback as word2's, so both captions disappear
                // together over the same 2 s.
                transform.Find("word").gameObject.GetComponent<Text>().DOFade(0, 2).OnComplete(delegate {
                });
            });
        });

    }


    // Use this for initialization
    void Start () {
        gameObject.transform.Find("comic").gameObject.SetActive(false);
        gameObject.transform.Find("Text").gameObject.SetActive(false);
        gameObject.transform.Find("word").gameObject.SetActive(false);
        gameObject.transform.Find("word2").gameObject.SetActive(false);

        // comic and Text are hidden and then reactivated right away, while word and word2 stay
        // hidden on this path.
        gameObject.transform.Find("comic").gameObject.SetActive(true);
        gameObject.transform.Find("jiantou").gameObject.SetActive(false);

        gameObject.transform.Find("Text").gameObject.SetActive(true);
        Spine.Unity.SkeletonGraphic spine_player = transform.Find("comic/spine").GetComponent<Spine.Unity.SkeletonGraphic>();
        // When IsBoy is true the clip is "1", otherwise "1g".
        string anim = record_manager.InstanceManagerRecord.IsBoy () ? "1" : "1g";
        spine_player.change_anim_ui2(spine_player.SkeletonDataAsset, anim, false);
        gameObject.transform.Find("Text").gameObject.GetComponent<Text>().DOText(ReadXml.GetString("Birth"), 1).OnComplete(delegate {
            gameObject.transform.Find("jiantou").gameObject.SetActive(true);
            transform.GetComponent<Button>().onClick.AddListener(delegate {
                Destroy(gameObject, 0f);
            });
        });
    }

    // Update is called once per frame
    void Update () {
		
	}
}
