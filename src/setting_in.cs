/*
 * Drives the settings panel: the windowed toggle, the voice and music volume sliders, the
 * resolution and frame-rate dropdowns, and the link images. Every change is saved to PlayerPrefs.
 * Awake looks up the child controls and the shared audio sources. Start then calls init, which
 * seeds each control from the current state or saved prefs and attaches change handlers, and Start
 * wires the close button and, if present, the return-to-menu button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class setting_in : MonoBehaviour
{
    Slider voice, BGM;
    AudioSource audioSource;
    AudioSource bgmSource;

    public Toggle is_window;

    public GameObject panelhelp;

    public GameObject panelcredit;

    Dictionary<string, Image> mImages;//界面图片字典
    
    /// <summary>
    /// Frame-rate options, in the same order as the dropdown items.
    /// </summary>
    int[] frames = new int[] { 30, 60 };


    private DropdownGrid dropdown;//分辨率下拉框
    private DropdownGrid frameDropdown;
    

    public void init()
    {
        is_window.isOn = !Screen.fullScreen;
        // Saves the current windowed state right away, so the pref matches the screen before any
        // change.
        PlayerPrefs.SetInt("Windowed", is_window.isOn ? 1 : 0);
        is_window.onValueChanged.AddListener((bool ison) =>
        {
            Screen.fullScreen = !is_window.isOn;
            PlayerPrefs.SetInt("Windowed", is_window.isOn ? 1 : 0);
        });
        InitAudio(voice, audioSource, "VoiceVolume");
        InitAudio(BGM, bgmSource, "BGMVolume");
        InitResolution();
        InitFrame();
    }

    private void InitFrame()
    {
        for (int i = 0; i < frames.Length; i++)
        {
            // Items are added in frames order, so item index i maps to frames[i].
            frameDropdown.AddItem(frames[i].ToString(), RefreshFrame);
        }
        int frameRate = PlayerPrefs.GetInt("FrameRate");
        // A saved 0 means no frame rate was stored yet, so "30" is shown.
        frameDropdown.showText.text = frameRate == 0 ? "30" : frameRate.ToString();
    }

    /// <summary>
    /// 初始化分辨率设定
    /// </summary>
    private void InitResolution()
    {
        for (int i = 0; i < DEF.ResolutionNames.Length; i++)
        {
            dropdown.AddItem(DEF.ResolutionNames[i], RefreshResolution);
        }

        int height = PlayerPrefs.GetInt("ResolutionHeight");
        int width = PlayerPrefs.GetInt("ResolutionWidth");
        string txt = string.Empty;
        // A height of 0 means nothing was saved. The current screen size is shown and saved
        // instead, e.g. "1920x1080".
        if (height == 0)
        {
            txt = Screen.width + "x" + Screen.height;
            PlayerPrefs.SetInt("ResolutionHeight", Screen.height);
            PlayerPrefs.SetInt("ResolutionWidth", Screen.width);
        }
        else
        {
            txt = width.ToString() + "x" + height.ToString();
        }
        dropdown.showText.text = txt;
    }
    void InitAudio(Slider slider, AudioSource source, string saveName)
    {
        // The slider starts at the source's live volume; each change sets that volume and saves it
        // under saveName.
        slider.value = source.volume;
        slider.onValueChanged.AddListener((float a) =>
        {
            source.volume = slider.value;

            PlayerPrefs.SetFloat(saveName, slider.value);
        });
    }
    IEnumerator loadscenEnumerator()
    {
        return null;
    }
    private void Awake()
    {
        mImages = UI.GetImage(transform);

       

        voice = transform.Find("VoiceSlider").GetComponent<Slider>();
        BGM = transform.Find("BGMSlider").GetComponent<Slider>();
        audioSource = audio_manager.InstanceAudioManager.audioSource;
        bgmSource = audio_manager.InstanceAudioManager.bgmSource;
        is_window = transform.Find("is_window").GetComponent<Toggle>();
        dropdown = transform.Find("Resolution").GetComponent<DropdownGrid>();
        frameDropdown = transform.Find("Frame").GetComponent<DropdownGrid>();

        // Clicking the mask hides the code image, one link image shows it, and another opens a web
        // page.
        EventTriggerListener.Get(mImages["Mask"].gameObject).onClick = (go) =>
         {
             mImages["Code"].gameObject.SetActive(false);
         };
        EventTriggerListener.Get(mImages["Wechat"].gameObject).onClick = (go) =>
        {
            mImages["Code"].gameObject.SetActive(true);
        };
        EventTriggerListener.Get(mImages["Weibo"].gameObject).onClick = (go) =>
        {
            Application.OpenURL("https://weibo.com/studio_example");
        };
    }
    /// <summary>
    /// 修改分辨率
    /// </summary>
    /// <param name="go"></param>
    private void RefreshResolution(GameObject go)
    {
        // The item's name holds its index after '_', e.g. "item_2" selects DEF.ResolutionNames[2].
        // The windowed toggle decides fullscreen.
        int index = int.Parse(go.name.Split('_')[1]);
        Resolution r = DEF.Resolutions[DEF.ResolutionNames[index]];

        Screen.SetResolution(r.width, r.height, !is_window.isOn);
        PlayerPrefs.SetInt("ResolutionHeight", r.height);
        PlayerPrefs.SetInt("ResolutionWidth", r.width);
    }

    private void RefreshFrame(GameObject go)
    {
        // The assignment sets targetFrameRate and passes the same value to the pref, e.g. index 1
        // gives 60.
        PlayerPrefs.SetInt("FrameRate",Application.targetFrameRate = frames[int.Parse(go.name.Split('_')[1])]);
    }

    void Start()
    {
       
        // init uses the controls that Awake found.
        init();
        transform.Find("close").GetComponent<Button>().onClick.AddListener(() =>
            {
                Destroy(gameObject);
            });
        if (transform.Find("back_main") != null)
        {
            transform.Find("back_main").GetComponent<Button>().onClick.AddListener(()=> {
                // Loads the menu scene asynchronously, releases unreferenced assets and resets the
                // UI panel stack.
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("main_menu");
                Resources.UnloadUnusedAssets();
                UIManager.instance.panelStack = new Stack<BasePanel>();
            });
        }
    }
    

}
