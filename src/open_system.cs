using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the main screen's systems as their rounds come, and the parents' alertness.
/// </summary>
public class open_system : MonoBehaviour
{
    public static open_system InstanceOpenSystem;

    public GameObject skillbutton;
    public GameObject ParentdreamGameObject;
    public GameObject PressureGameObject;
    public GameObject FacerewardGameObject;
    public GameObject MoneyGameObject;
    public GameObject ShopGameObject;
    public GameObject GirlGameObject;

    void Awake()
    {
        InstanceOpenSystem = this;
    }

    public void opensystem(GameObject button)
    {
        button.SetActive(true);
    }

    /// <summary>
    /// Shows how alert the parents are (out of 100), then goes on.
    /// </summary>
    public void AlertTalkInPanel(int alertness, begintalkoverAction done)
    {
        transform.Find("Alert").GetComponent<Slider>().value = alertness / 100f;
        if (done != null)
            done();
    }
}
