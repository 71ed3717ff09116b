/*
 * Loads the "Main" scene in the background from a loading screen. Each frame, a slider shows the
 * load progress. When the load completes, the age BGM is chosen by record_manager's IsBoy check
 * and played as the main BGM, so that it can be restored later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class loading : MonoBehaviour
{
    AsyncOperation op;
    GameObject SliderObject;
    IEnumerator loadscenEnumerator()
    {
        op = SceneManager.LoadSceneAsync("Main");
        
        // The handler runs once the scene load has finished.
        op.completed += Op_completed;
        yield return new WaitForEndOfFrame();
        // The coroutine assigns op to the load right away and then stops. Loading continues on its
        // own.
        while (op.progress == 1)
        {
            yield return null;
        }
    }

    private void Op_completed(AsyncOperation obj)
    {
        string voice = record_manager.InstanceManagerRecord.IsBoy() ?
            "bgm_age1" : "bgm_age1_girl";
        audio_manager.InstanceAudioManager.PlayBGM(voice, true);
    }
    private void Awake()
    {
        SliderObject = GameObject.Find("Slider_loading");
    }
    private void Start()
    {
        // StartCoroutine runs the coroutine up to its first yield, so op is set before the first
        // Update reads it.
        StartCoroutine("loadscenEnumerator");
    }

    // Update is called once per frame
    void Update()
    {
        SliderObject.GetComponent<Slider>().value = op.progress;
    }
}
