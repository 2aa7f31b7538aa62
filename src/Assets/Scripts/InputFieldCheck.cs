/*
 * Reads the InputField on this object and keeps its starting text as a fallback value.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldCheck : MonoBehaviour
{
    InputField inputField;
    string startText;

    void Start()
    {
        inputField = GetComponent<InputField>();
        startText = inputField.text;
    }

    public void SetCharacterName()
    {
    }

    string Check()
    {
        string text = inputField.text;
        // A cleared field yields that starting text instead.
        if (text == string.Empty) return startText;
        else return text;
    }
}
