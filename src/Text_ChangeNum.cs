using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A percentage label: shows the number it is given.
/// </summary>
public class Text_ChangeNum : MonoBehaviour
{
    public void Change(int value)
    {
        GetComponent<Text>().text = value + "%";
    }
}
