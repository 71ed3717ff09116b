/*
 * Adds an end button at startup that opens an info panel when clicked, and offers a way back to
 * the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class panel_end : MonoBehaviour {
    public GameObject InfopanelGameObject;

    public void openEnd()
    {
        // Each click spawns a new info panel at this object's position as its child, so repeated
        // clicks stack panels.
        Instantiate(InfopanelGameObject, gameObject.transform.position, Quaternion.identity, gameObject.transform);
    }
    public void generation_start()
    {
        SceneManager.LoadScene("main_menu");
    }
    public void init()
    {
        // Instantiate clones a throwaway new GameObject, which is destroyed once cloned.
        GameObject blank = new GameObject();
        GameObject endbutton = Instantiate(blank, transform.position, Quaternion.identity, transform);
        Destroy(blank);
        endbutton.name = "end_button";
        // The Image gives the button a graphic that can receive clicks.
        endbutton.AddComponent<Image>();
        endbutton.AddComponent<Button>();
        Button endButton = endbutton.GetComponent<Button>();
        endButton.onClick.AddListener(() =>
        {
            openEnd();
        });
    }
    void Start () {
        init();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
