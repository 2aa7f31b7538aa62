/*
 * Records one-time achievement unlocks in PlayerPrefs, keyed by each AchievementID's name, and
 * shows each newly unlocked one as a queued banner animation. UnlockAchievement is static: it
 * marks the key and enqueues the id. The single persistent instance drains that queue in Update,
 * one banner at a time. Three static run flags are reset by Init, or copied to and from
 * SaveAchievementProgress by Load and Save. The first instance's Awake must run before any unlock,
 * because it creates the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class Achiever : MonoBehaviour
{
    /// <summary>
    /// Static, so one set of flags is shared for the whole app; Init sets all three to true.
    /// </summary>
    public static bool noItemsTaken;
    public static bool notRerolled;
    public static bool notUsedSkill;
    public static Queue<AchievementID> achievementQueue;
    public static Achiever instance;
    public TMP_Text unlockText;
    public TMP_Text titleText;
    public Image achievementIcon;
    public RectTransform achievement;

    public Transform xpView;
    private bool queueActive = false;
    Sequence achievementSequence;

    private void Awake()
    {
        // Created before the singleton check, so IsPlaying in WorkQueue has a sequence to query on
        // the first frame.
        achievementSequence = DOTween.Sequence();

        // The first instance creates the queue and survives scene loads. Any later copy destroys
        // its own GameObject and leaves the queue untouched.
        if (instance == null)
        {
            achievementQueue = new Queue<AchievementID>();
            instance = this;
            DontDestroyOnLoad(gameObject);
            return;
        }
        Destroy(gameObject);
    }

    public void ShowGameSummary()
    {
        this.xpView.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        WorkQueue();
    }

    public void WorkQueue()
    {
        // A new banner starts only after the previous sequence has finished. Several unlocks in
        // one frame therefore play in order, about 4 s each: 1 s in, a 2 s hold, 1 s out.
        if (achievementQueue.Count > 0 && !achievementSequence.IsPlaying())
        {
            achievement.parent.localPosition = Vector3.zero;
            achievementSequence = DOTween.Sequence();
            // Runs on unscaled time, so the banner still animates when Time.timeScale is zero.
            achievementSequence.SetUpdate(true);
            AchievementID newAchievement = achievementQueue.Dequeue();

            titleText.text = I2.Loc.ScriptLocalization.Get("Achievement/" + newAchievement.ToString());
            achievementIcon.sprite = SpriteManager.GetSprite(newAchievement.ToString());
            // Slides the banner to anchored position (0, 0), holds it there, then moves it to (0,
            // 400).
            achievementSequence.Append(achievement.DOAnchorPos(Vector2.zero, 1f));
            achievementSequence.AppendInterval(2);
            achievementSequence.Append(achievement.DOAnchorPos(new Vector2(0, 400), 1f));
        }
    }

    public static void Init()
    {
        noItemsTaken = true;
        notRerolled = true;
        notUsedSkill = true;
    }

    public static void Load(SaveAchievementProgress sap)
    {
        noItemsTaken = sap.noItemsTaken;
        notRerolled = sap.notRerolled;
        notUsedSkill = sap.notUsedSkill;
    }

    public static SaveAchievementProgress Save()
    {
        SaveAchievementProgress sap = new SaveAchievementProgress();
        sap.noItemsTaken = noItemsTaken;
        sap.notRerolled = notRerolled;
        sap.notUsedSkill = notUsedSkill;
        return sap;
    }

    public static int GetUnlockedAchievementCount() 
    {
        int achievementCounter = 0;
        foreach (AchievementID achievement in Enum.GetValues(typeof(AchievementID)))
        {
            // GetInt returns 0 for a missing key, so only a stored 1 counts as unlocked.
            if (PlayerPrefs.GetInt(achievement.ToString()) == 1)
            {
                achievementCounter++;
            }
        }
        return achievementCounter;
    }

    public static int GetTotalAchievementCount()
    {
        int achievementCounter = 0;
        // The result equals the number of values that Enum.GetValues returns for AchievementID.
        foreach (AchievementID achievement in Enum.GetValues(typeof(AchievementID)))
        {
            achievementCounter++;
        }
        return achievementCounter;
    }

    public static void UnlockAchievement(AchievementID id)
    {
        // An unlocked id already reads 1, so repeat calls neither write again nor queue a second
        // banner.
        if (PlayerPrefs.GetInt(id.ToString()) == 0)
        {
            PlayerPrefs.SetInt(id.ToString(), 1);
            achievementQueue.Enqueue(id);
        }
    }

    /// <summary>
    /// Each parameterless wrapper below forwards one fixed id to UnlockAchievement.
    /// </summary>
    public static void UnlockAShortStory()
    {
        UnlockAchievement(AchievementID.a_short_story);
    }

    public static void UnlockJustAFleshWound()
    {
        UnlockAchievement(AchievementID.just_a_flesh_wound);
    }

    public static void UnlockCouldEatAHorse()
    {
        UnlockAchievement(AchievementID.could_eat_a_horse);
    }

    public static void UnlockHoarder()
    {
        UnlockAchievement(AchievementID.hoarder);
    }

    public static void UnlockBackToNature()
    {
        UnlockAchievement(AchievementID.back_to_nature);
    }

    public static void UnlockThirdWheel()
    {
        UnlockAchievement(AchievementID.third_wheel);
    }

    public static void UnlockCompletionist()
    {
        UnlockAchievement(AchievementID.completionist);
    }

    public static void UnlockExterminator()
    {
        UnlockAchievement(AchievementID.exterminator);
    }

    public static void UnlockCreosote()
    {
        UnlockAchievement(AchievementID.creosote);
    }

    public static void UnlockIveGotHands()
    {
        UnlockAchievement(AchievementID.ive_got_hands);
    }

    public static void UnlockRedshirt()
    {
        UnlockAchievement(AchievementID.redshirt);
    }

    public static void UnlockLuddite()
    {
        UnlockAchievement(AchievementID.luddite);
    }
}
