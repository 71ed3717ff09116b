/*
 * Plays sound effects and background music through two AudioSource components on one object. The
 * first source plays effects as one-shots. The second loops the BGM. Clips load from Resources on
 * first use and are then cached by name, with a separate cache for each kind. A clip played as
 * main BGM is remembered so that PlayMainBGM can restore it after another track. OnEnable and
 * Start register this object as the shared instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class audio_manager : MonoBehaviour
{
    private static audio_manager instanceAudioManager;   //静态变量保证了实例的全局性

    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();   //音频名+音频
    private Dictionary<string, AudioClip> BGM = new Dictionary<string, AudioClip>();   //BGM名+音频
    private AudioClip mainBGM;    // 章节BGM，若被打断则可恢复

    public AudioSource audioSource { get; set; }
    public AudioSource bgmSource { get; set; }

    private void Awake()
    {
        // The object needs at least two AudioSources, and their order decides which one plays
        // effects and which plays music.
        audioSource = GetComponents<AudioSource>()[0];
        bgmSource = GetComponents<AudioSource>()[1];
        // Volumes come from the PlayerPrefs keys VoiceVolume and BGMVolume, or 0.5 when a key is
        // unset.
        audioSource.volume = PlayerPrefs.HasKey("VoiceVolume") ? PlayerPrefs.GetFloat("VoiceVolume") : 0.5f;
        bgmSource.volume = PlayerPrefs.HasKey("BGMVolume") ? PlayerPrefs.GetFloat("BGMVolume") : 0.5f;
        bgmSource.playOnAwake = true;
        bgmSource.loop = true;
    }

    //将操作完全封装给外部
    public static audio_manager InstanceAudioManager
    {
        get
        {
            if (instanceAudioManager == null)
            {
                instanceAudioManager = new audio_manager();
            }

            return instanceAudioManager;
        }
        set
        {
            instanceAudioManager = value;
        }
    }
    public void PlayAudio(string name)
    {
        AudioClip clip;

        // 若已有此资源，从字典获取；否则，加载资源存入字典
        if (clips.ContainsKey(name)) { clip = clips[name]; }
        else
        {
            clip = Resources.Load(DEF.PATH_AUDIO + name) as AudioClip;
            // If nothing is found at the path, null is cached under the name and later calls reuse
            // it without loading again.
            clips.Add(name, clip);
        }

        // 播放
        audioSource.PlayOneShot(clip);
    }
    public void PlayBGM(string name, bool isMain = false)
    {
        // "PlayBGM" is sent to listeners before the clip changes, even when the same clip is
        // replayed.
        MessageCenter.sendMessage("PlayBGM");
        AudioClip clip;

        // 若已有此资源，从字典获取；否则，加载资源存入字典
        if (BGM.ContainsKey(name)) { clip = BGM[name]; }
        else
        {
            clip = Resources.Load(DEF.PATH_BGM + name) as AudioClip;
            BGM.Add(name, clip);
        }
        // 播放
        bgmSource.clip = clip;
        // Play restarts the track from the beginning, even if it is already the current clip.
        bgmSource.Play();
        // Only calls with isMain set change the clip that PlayMainBGM restores.
        if (isMain) { mainBGM = clip; }
    }
    /// <summary>
    /// 恢复主BGM
    /// </summary>
    public void PlayMainBGM()
    {
        // Does nothing until some PlayBGM call has passed isMain as true.
        if (mainBGM) { bgmSource.clip = mainBGM; bgmSource.Play(); }
    }

    /// <summary>
    /// 常规音效
    /// </summary>
    /// <param name="audio"></param>
    public void normal_shot(AudioClip audio)
    {
        // Goes through the first AudioSource on the object, the same one that audioSource holds.
        GetComponent<AudioSource>().PlayOneShot(audio);
    }
    private void OnEnable()
    {
        // Registers again each time the object is enabled, so the most recently enabled manager
        // wins.
        InstanceAudioManager = this;
    }


    // Use this for initialization
    void Start()
    {
        InstanceAudioManager = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
        }
    }
}
