/*
 * A music player widget that plays random clips on its own AudioSource while the game's global BGM
 * is paused. Hovering the Spine figure shows the Play, Pause, Next and Stop buttons, and leaving
 * the widget hides them. Starting a clip also starts a coroutine that calls Stop once the clip's
 * length has elapsed. Pausing freezes both that coroutine and a timer, and resuming waits only for
 * the time that remains. Stopping, whether from a button, the coroutine or a "PlayBGM" message,
 * resumes the global BGM.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Kuwo : MonoBehaviour
{
    private Dictionary<string, Image> mImages;
    private SkeletonGraphic spine;
    private GameObject buttons;
    private string anim;
    /// <summary>
    /// Clip names loaded from Resources under DEF.PATH_AUDIO; curBgm indexes this array, and -1
    /// means no clip has been picked yet.
    /// </summary>
    private string[] bgms = new string[]{ "Kuwo_Audio1", "Kuwo_Audio2", "Kuwo_Music1", "Kuwo_Music2" };
    private int curBgm = -1;
    private bool isPlaying;
    private bool isPause;
    /// <summary>
    /// length is the current clip's duration in seconds, and timer counts the seconds it has played
    /// while inTimer is set, so paused time is not counted.
    /// </summary>
    private float length;
    private Coroutine coroutine;
    private AudioSource audioSource;
    private float timer;
    private bool inTimer;

    void Awake()
    {
        mImages = UI.GetImage(transform);
        spine = transform.Find("Spine").GetComponent<SkeletonGraphic>();
        buttons = transform.Find("Buttons").gameObject;
        audioSource = transform.Find("Audio Source").GetComponent<AudioSource>();
        EventTriggerListener.Get(spine.gameObject).onEnter = ShowButtons;
        EventTriggerListener.Get(gameObject).onExit = CloseButtons;
        EventTriggerListener.Get(mImages["Play"].gameObject).onClick = Play;
        EventTriggerListener.Get(mImages["Pause"].gameObject).onClick = Pause;
        EventTriggerListener.Get(mImages["Next"].gameObject).onClick = Next;
        EventTriggerListener.Get(mImages["Stop"].gameObject).onClick = Stop;

        // The player's gender picks both where the widget sits and which Spine animation it loops.
        if (record_manager.InstanceManagerRecord.IsBoy())
        {
            transform.localPosition = new Vector3(-108, -115, 0);
            anim = "animation2";
        }
        else
        {
            transform.localPosition = new Vector3(-483, -137, 0);
            anim = "animation";
        }
        lzhspine.change_anim_ui(spine, spine.SkeletonDataAsset, anim);

        MessageCenter.AddMsgListener("PlayBGM", MessageStop);
    }

    void ShowButtons(GameObject go)
    {
        buttons.SetActive(true);
    }

    void CloseButtons(GameObject go)
    {
        buttons.SetActive(false);
    }

    void Play(GameObject go)
    {
        if(isPause)
        {
            KuwoPlay();
            // Resuming waits only for the rest of the clip. For example, with a 120 s clip paused
            // after 30 s, the wait is 90 s, and timer keeps growing from 30, so a second pause at
            // 50 s leaves 70 s.
            coroutine = StartCoroutine(PlayMainBgm(length - timer));
            isPause = false;
        }
        else
        {
            Play();
        }
        go.SetActive(false);
        mImages["Pause"].gameObject.SetActive(true);
    }

    void Pause(GameObject go)
    {
        isPause = true;
        KuwoPause();
        go.SetActive(false);
        mImages["Play"].gameObject.SetActive(true);
        // Stopping the countdown and the timer together keeps the clip from being ended while it
        // is paused.
        StopCoroutine(coroutine);
        inTimer = false;
    }

    void Next(GameObject go)
    {
        isPause = false;
        Play();
        mImages["Pause"].gameObject.SetActive(true);
        mImages["Play"].gameObject.SetActive(false);
    }

    void Stop(GameObject go = null)
    {
        // Stop also runs from the coroutine and from messages, so the guard skips the reset when
        // nothing is playing.
        if (!isPlaying) return;
        inTimer = false;
        timer = 0f;
        isPlaying = false;
        isPause = false;
        KuwoStop();
        mImages["Pause"].gameObject.SetActive(false);
        mImages["Play"].gameObject.SetActive(true);
    }

    void MessageStop(keyValueUpdate kv = null)
    {
        Stop();
    }

    IEnumerator PlayMainBgm(float time)
    {
        inTimer = true;
        yield return new WaitForSeconds(time);
        Stop();
    }

    void Play()
    {
        isPlaying = true;
        timer = 0f;
        // After the first pick, the loop rerolls until the index differs from the last one, so
        // Next never repeats a clip. With 4 clips, each of the other 3 is equally likely.
        if (curBgm == -1)
            curBgm = UnityEngine.Random.Range(0, bgms.Length);
        else
        {
            int index;
            do
            {
                index = UnityEngine.Random.Range(0, bgms.Length);
            }
            while (index == curBgm);
            curBgm = index;
        }
        length = KuwoPlay(bgms[curBgm]);
        // Any earlier countdown is cancelled so it cannot stop the new clip early.
        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = StartCoroutine(PlayMainBgm(length));
    }

    public float KuwoPlay(string name)
    {
        audio_manager.InstanceAudioManager.bgmSource.Pause();
        // Returns the loaded clip's length in seconds, which drives the auto-stop countdown.
        AudioClip audioClip = Resources.Load(DEF.PATH_AUDIO + name) as AudioClip;
        audioSource.Stop();
        audioSource.clip = audioClip;
        audioSource.Play();
        return audioClip.length;
    }

    public void KuwoPause()
    {
        audio_manager.InstanceAudioManager.bgmSource.Play();
        audioSource.Pause();
    }

    public void KuwoPlay()
    {
        audio_manager.InstanceAudioManager.bgmSource.Pause();
        audioSource.Play();
    }

    public void KuwoStop()
    {
        audioSource.Stop();
        audio_manager.InstanceAudioManager.bgmSource.Play();
    }

    void Update()
    {
        if (inTimer)
            timer += Time.deltaTime;
    }

    void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("PlayBGM", MessageStop);
    }
}
