/*
 * Shows the bad ending: on start it clears the saved score and the record, types the ending text,
 * and only then lets the button return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class panel_end_info_bad : MonoBehaviour {
    string text;

    public void generation_start()
    {
        print("save is over");
        // Frees assets no longer referenced before loading the menu.
        Resources.UnloadUnusedAssets();
        SceneManager.LoadScene("main_menu");
    }

    void Start () {
        PlayerPrefs.SetInt("gaokao_score", -1);
        end_panel_info.reset_record();
        text = ReadXml.GetString("End_Bad");
        // Types at 0.1 seconds per character, so 40 characters take 4 seconds; the button listener
        // is added only when typing completes.
        transform.Find("info/Text").GetComponent<Text>().DOText(text, text.Length * 0.1f, true, ScrambleMode.None, null).OnComplete(() =>
        {
            base.gameObject.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { generation_start(); });
        });
    }

    void Update () {
    }
}
