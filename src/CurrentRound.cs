/*
 * Clicking this object parses the child InputField's text as an integer, stores it as the player's
 * current round if it parses, and always clears the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentRound : MonoBehaviour
{
   private InputField inputField;

    private void Awake()
    {
        inputField = transform.Find("InputField").GetComponent<InputField>();
        EventTriggerListener.Get(this.gameObject).onClick = ChangeRound;

    }

    private void ChangeRound(GameObject go)
    {
        int round;
        if (int.TryParse(inputField.text, out round))
        {
            player_data.Instance.Round_current = round;
        }
        inputField.text = string.Empty;
    }
}
