using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelection : MonoBehaviour {

    public Dropdown dropdown;

    void Start () {
        dropdown.ClearOptions();

        //Fetch list of languages from localization manager
        List<string> languages = LocalizationManager.GetAllLanguages();
        //Convert list of languages into list of option data
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        foreach (string language in languages) {
            Dropdown.OptionData opt = new Dropdown.OptionData();
            opt.text = language;
            options.Add(opt);
        }
        dropdown.AddOptions(options);

        //Init the UI to the correct language from prefs
        Init(LocalizationManager.CurrentLanguage);
        dropdown.RefreshShownValue();
    }

    public void Init (string language) {
        int index = 0;
        for (int i = 0; i < dropdown.options.Count; i++) {
            if (dropdown.options[i].text.Contains(language)) {
                index = i;
                break;
            }
        }
        dropdown.value = index;
    }

    //Wired to onValueChanged event on the dropdown
    public void ChangeLanguage () {
        //Set the language.
        if (LocalizationManager.HasLanguage(dropdown.captionText.text)) {
            LocalizationManager.CurrentLanguage = dropdown.captionText.text;
        }
    }
}
