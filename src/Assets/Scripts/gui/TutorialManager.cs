/*
 * Loads tutorial definitions from a JSON resource and shows them one at a time by instantiating a
 * prefab whose Tutorial component is initialized with the matching JSON object. Callers either
 * queue a name with ShowTutorial, which Update drains whenever no tutorial is current, or run
 * StartTutorial as a coroutine to show one at once and wait for it. Static fields share the queue,
 * the list of shown names and the current tutorial, and the blocker is kept active while a
 * tutorial is current.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public GameObject tutorialPrefab;
    public GameObject blocker;

    public static TutorialManager instance;

    /// <summary>
    /// Parsed root of the resource; each tutorial is looked up by its name as a key here.
    /// </summary>
    public JSONNode tutorialsNode;
    public static Tutorial currentTutorial;

    public static Queue<string> tutorialQueue;

    /// <summary>
    /// Names are added when queued or started, not when finished, so each name is shown at most
    /// once after Start runs.
    /// </summary>
    public static List<string> shownTutorials;

    /// <summary>
    /// Set false whenever a tutorial is created; StartTutorial keeps yielding until it becomes true
    /// again.
    /// </summary>
    public static bool tutorialDone;

    /// <summary>
    /// Must run before ShowTutorial or StartTutorial is called, because the queue and list are
    /// created only here.
    /// </summary>
    private void Start()
    {
        tutorialDone = true;
        instance = this;
        tutorialQueue = new Queue<string>();
        shownTutorials = new List<string>();
        TextAsset jsonFile = Resources.Load(@"Tutorials_EN") as TextAsset;
        tutorialsNode = JSON.Parse(jsonFile.text);
    }

    public static void ShowTutorial(string tutorialName)
    {
        if(GameProgress.tutorialEnabled)
        {
            if(!shownTutorials.Contains(tutorialName))
            {
                tutorialQueue.Enqueue(tutorialName);
                shownTutorials.Add(tutorialName);
            }
        }
    }

    /// <summary>
    /// Bypasses the queue and creates the tutorial at once, then yields every frame until
    /// tutorialDone is true, so a caller yielding on it resumes only after the tutorial ends; a
    /// disabled or already shown name finishes after one frame.
    /// </summary>
    public static IEnumerator StartTutorial(string tutorialName)
    {
        if(GameProgress.tutorialEnabled)
        {
            if(!shownTutorials.Contains(tutorialName))
            {
                shownTutorials.Add(tutorialName);
                GameObject go = Instantiate(instance.tutorialPrefab);
                go.transform.SetParent(instance.transform);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // one.
                go.transform.localScale = Vector3.one;
                Tutorial newTutorial = go.GetComponent<Tutorial>();
                newTutorial.Init(instance.tutorialsNode[tutorialName].AsObject);
                currentTutorial = newTutorial;
                tutorialDone = false;

                while(!tutorialDone)
                {
                    yield return null;
                }
            }        
        }
        yield return null;
    }

    private void Update()
    {
        // The next queued name is taken only when no tutorial is current, so at most one starts
        // per frame.
        if(currentTutorial == null)
        {
            if(tutorialQueue.Count > 0)
            {
                string tutorialToStart = tutorialQueue.Dequeue();
                // A name absent from the JSON, or with an entry that has no fields, has Count 0;
                // it is logged and dropped, and because it is already in shownTutorials it is
                // never queued again.
                if(tutorialsNode[tutorialToStart].Count == 0)
                {
                    Debug.LogError("ERROR GETTING JSON DATA FOR: " + tutorialToStart);
                }
                else
                {
                    GameObject go = Instantiate(instance.tutorialPrefab);
                    go.transform.SetParent(transform);
                    go.transform.localScale = Vector3.one;
                    Tutorial newTutorial = go.GetComponent<Tutorial>();
                    newTutorial.Init(tutorialsNode[tutorialToStart].AsObject);
                    currentTutorial = newTutorial;
                    tutorialDone = false;                
                }
            }
        }

        // The blocker is toggled only when its state differs, so SetActive is not called every
        // frame.
        if(currentTutorial != null)
        {
            if (!blocker.activeSelf)
            {
                blocker.SetActive(true);
            }
        }
        else
        {
            if(blocker.activeSelf)
            {
                blocker.SetActive(false);
            }
        }
    }
}
