/*
 * Stores itself in a static field when it starts so other code can reach it, and loadscene loads
 * the "loadingMain" scene by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class main_controller : MonoBehaviour {

    public static main_controller InstanceMainController;
    public GameObject LoadingGameObject;
    public void loadscene()
    {
        SceneManager.LoadScene("loadingMain");
    }
    IEnumerator loadscenEnumerator()
    {
        return null;
    }
    // Use this for initialization
    void Start () {
        // Set in Start, not Awake, so the reference stays null until this object's first frame.
        InstanceMainController = this;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
