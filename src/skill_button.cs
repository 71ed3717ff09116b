using UnityEngine;

/// <summary>
/// The button of a skill row; imageup is shown once the skill is learned.
/// </summary>
public class skill_button : MonoBehaviour
{
    public Sprite imageup;
}
