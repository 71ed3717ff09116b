using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class panel_end : MonoBehaviour {
    public GameObject InfopanelGameObject;

    public void openEnd()
    {
        Instantiate(InfopanelGameObject, gameObject.transform.position, Quaternion.identity, gameObject.transform);
    }
    public void generation_start()
    {
        SceneManager.LoadScene("main_menu");
    }
    public void init()
    {
        // Instantiate clones a throwaway new GameObject, which leaves the original empty object in
        // the scene as well.
        GameObject endbutton = Instantiate(new GameObject(), transform.position, Quaternion.identity, transform);
        endbutton.name = "end_button";
        endbutton.AddComponent<Image>();
        endbutton.AddComponent<Button>();
        Button endButton = endbutton.GetComponent<Button>();
        // Clicking the button spawns another info panel each time.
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
