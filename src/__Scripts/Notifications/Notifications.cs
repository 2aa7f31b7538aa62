/*
 * Static entry point for a notification panel. OpenNotification activates the content panel and
 * fills the text from the localization entry "Notification/" plus the given name, then shows the
 * continue button. The instance must exist through Awake before the call.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class Notifications : MonoBehaviour {

    public static Notifications instance;
    public GameObject contentPanel;
    public GameObject continueButton;
    public GameObject mainMenuButton;
    public GameObject board;
    public Text notificationText;
    public Image notificationImage;

    public void Awake()
    {
        instance = this;
    }

    public static void OpenNotification(string notificationName)
    {
        instance.contentPanel.SetActive(true);
        instance.SetNotification(notificationName);
    }

    public void SetNotification(string notificationName)
    {
        // For example, the name "Intro" looks up the localization term "Notification/Intro".
        notificationText.text = ScriptLocalization.Get("Notification/" + notificationName);
        instance.continueButton.SetActive(true);
    }
}
