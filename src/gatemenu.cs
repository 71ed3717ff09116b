/*
 * Drives the title menu: Awake loads panel prefabs from Resources, clears the current record and
 * the boys list, and shows a build number; Start wires the menu buttons and image clicks to open
 * panels, registers for the build-number message and shows a new-game marker once. The open
 * methods choose which panel to show from the save file and the record list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;


public class gatemenu : MonoBehaviour
{
    public GameObject Panel_newgame;
    public GameObject setting;
    public GameObject collection;
    GameObject recordPanel;
    GameObject redPoint;
    GameObject newPanel;
    Text buildNumber;
    GameObject jobMapPanel;
    GameObject announcementPanel;
    Dictionary<string, Image> mImages;
    
    public void open_panel_newgame()
    {
        // Without a save file at this path the method returns early and no panel opens.
        string path = UnityEngine.Application.persistentDataPath + DEF.PATH_SAVE_GAME;
        if (!File.Exists(path))
        {
            return;
        }

        GameObject obj = Instantiate(Panel_newgame, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform);

    }

    public void open_panel_newgame2(keyValueUpdate aKeyValueUpdate)
    {
        Debug.Log("open start panel");
        GameObject panel = Instantiate(Panel_newgame, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform);
        panel_startgames startPanel = panel.GetComponent<panel_startgames>();
        startPanel.refresh_data(record_manager.InstanceManagerRecord.CurrentRecord, null);
    }
    public void open_restart()
    {
        string path = UnityEngine.Application.persistentDataPath + DEF.PATH_SAVE_GAME;
        // A missing save file or an empty record list both lead to the fresh-start panel; the
        // record list opens only when both are present. Either way the marker is hidden
        // afterwards.
        if (!File.Exists(path) || record_manager.InstanceManagerRecord.RecordsList.Count == 0) {
            Instantiate(newPanel, transform);
        } else {
            Instantiate(recordPanel, transform);
        }
        redPoint.SetActive(false);
    }

    public void quitgame()
    {
        Application.Quit();
    }

    void Awake()
    {
        redPoint = transform.Find("menu/startgame/RedPoint").gameObject;
        recordPanel = Resources.Load("UI/Main_ui/Panel_RecordList") as GameObject;
        newPanel = Resources.Load("UIpanel/Panel_restart") as GameObject;
        buildNumber = transform.Find("Text_BuildNumber").GetComponent<Text>();
        jobMapPanel = Resources.Load("UI/job_map/Panel_JobMap") as GameObject;
        announcementPanel = Resources.Load("UI/announcement/Panel_Announcement") as GameObject;
        // Back on the title no record is chosen, until the player picks one again.
        record_manager.InstanceManagerRecord.CurrentRecord = new record();
        BoysManager.Instance.Clear();
        mImages = UI.GetImage(transform);
        // This first text uses DEF.BuildNumber; ShowBuildNumber replaces it once the
        // "CreatedBuildNumber" message arrives.
        buildNumber.text = ReadXml.GetString("CurrentBuildNumber") + DEF.BuildNumber;
    }

    void ShowBuildNumber(keyValueUpdate keyValue)
    {
        buildNumber.text = ReadXml.GetString("CurrentBuildNumber") + global_data.InstanceGlobalData.GetBulidNumber();
    }

    // Use this for initialization
    void Start()
    {
        // Clears every listener before adding this one, so anything registered earlier is dropped;
        // the order here is what keeps ShowBuildNumber registered.
        MessageCenter.ClearAllListener();
        MessageCenter.AddMsgListener("CreatedBuildNumber", ShowBuildNumber);
        transform.Find("menu/setting").GetComponent<Button>().onClick.AddListener(() => 
        {
            Instantiate(setting, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform);
        });

        transform.Find("menu/quit").GetComponent<Button>().onClick.AddListener(() =>
        {
            this.quitgame();
        });
        transform.Find("menu/JobMap").GetComponent<Button>().onClick.AddListener(() =>
        {
            Instantiate(jobMapPanel, UIManager.instance.Canvas_transform);
        });
        transform.Find("menu/Announcement").GetComponent<Button>().onClick.AddListener(() =>
        {
            Instantiate(announcementPanel, UIManager.instance.Canvas_transform);
        });
        // Uses = so this replaces any click handler set earlier on that image's listener; clicking
        // Activity toggles the detail image and clicking the detail hides it.
        EventTriggerListener.Get(mImages["Activity"].gameObject).onClick = delegate (GameObject go) 
        {
            mImages["ActivityDetail"].gameObject.SetActive(!mImages["ActivityDetail"].gameObject.activeSelf);
        };
        EventTriggerListener.Get(mImages["ActivityDetail"].gameObject).onClick = delegate (GameObject go)
        {
            mImages["ActivityDetail"].gameObject.SetActive(false);
        };
        audio_manager.InstanceAudioManager.PlayBGM("main_bg", false);
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            Application.OpenURL("https://store.steampowered.com/app/736190/_/");
        });

        // The flag is read and then reset to 0, so the marker appears for one visit to the menu
        // after it was set to 1.
        redPoint.SetActive(PlayerPrefs.GetInt("NewGamePlus") == 1);
        PlayerPrefs.SetInt("NewGamePlus", 0);


        if (DEF.ShowOpening)
        {
            Instantiate(announcementPanel, transform);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // Both keys must go down in the same frame; then the window becomes 1280 by 720 and
        // fullscreen is toggled.
        if (Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.R))
        {
            Screen.SetResolution(1280, 720, !Screen.fullScreen);
        }
    }

    private void OnDestroy()
    {
        
    }
}
