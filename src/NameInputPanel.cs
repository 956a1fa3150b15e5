/*
 * Edits the saved player name in an input field. Newline characters are stripped, which also ends
 * editing. The ok button stores the text on Player, and both ok and cancel destroy the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NameInputPanel : MonoBehaviour
{
    public InputField inputField;

    private void Start()
    {
        inputField.text = FindObjectOfType<Player>().GetPlayerName();
    }

    public void OnTextChange()
    {
        if (inputField.text.Contains("\n") || inputField.text.Contains("\r"))
        {
            inputField.text = inputField.text.Replace("\n", string.Empty).Replace("\r", string.Empty);
            StartCoroutine(DeselectInputField());
        }
    }

    /// <summary>
    /// Turns the field off one frame later and back on the frame after that, which takes it out of
    /// editing once a newline has been entered.
    /// </summary>
    private IEnumerator DeselectInputField()
    {
        yield return null;

        inputField.gameObject.SetActive(false);

        yield return null;

        inputField.gameObject.SetActive(true);
    }

    public void OnButtonClick(string buttonName)
    {
        switch (buttonName)
        {
            case "ok":
                FindObjectOfType<Player>().SetPlayerName(inputField.text);
                Destroy(this.gameObject);
                break;
            case "cancel":
                Destroy(this.gameObject);
                break;
        }
    }
}
