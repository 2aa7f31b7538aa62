/*
 * Keeps the most recently awakened instance in a static field and, given a notification object,
 * activates it and returns its Notification component.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour {

    public GameObject characterLoss;
    public GameObject crisisLoss;
    public GameObject survivalVictory;
    public GameObject questVictory;
    public GameObject populationVictory;
    public static NotificationManager instance;

    void Awake()
    {
        instance = this;
    }

    public Notification ShowNotification(GameObject n)
    {
        n.SetActive(true);
        return n.GetComponent<Notification>();
    }
}
