using DG.Tweening;
using UnityEngine;

public class UI_panel_close : MonoBehaviour
{


    /// <summary>
    /// Destroys the whole object this sits on, not only a hidden panel.
    /// </summary>
    public void close()
    {
        Destroy(this.gameObject);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
