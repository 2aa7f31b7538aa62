/*
 * On start, runs the tutorial named in the inspector to its end through TutorialManager. Then, if
 * it is turn 1 and the active scene is "game_scene", it starts the first-quest animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialStarter : MonoBehaviour
{
    public string tutorialToStart;
    public float delay;

    private void Start()
    {
        StartCoroutine(StartTutorial());
    }

    IEnumerator StartTutorial()
    {
        // yield return on StartCoroutine waits until the tutorial coroutine finishes.
        yield return StartCoroutine(TutorialManager.StartTutorial(tutorialToStart));
        if (GameProgress.currentTurn == 1)
        {
            // Lowercasing lets "Game_Scene" match too.
            if (SceneManager.GetActiveScene().name.ToLowerInvariant() == "game_scene")
            {
                GiveFirstQuest giveFirstQuest = FindObjectOfType<GiveFirstQuest>();
                // A GiveFirstQuest must be in the scene or this throws; the coroutine runs on that
                // component, so its lifetime follows that object.
                giveFirstQuest.StartCoroutine(giveFirstQuest.GiveFirstQuestAnimation());
            }
        }
    }
}
