/*
 * Exploration result card: Init picks the Explore_ illustration for the given type and sets two
 * tags, whose properties read and write the enabled flag of their Images directly. AnimateTag is a
 * coroutine that pulses a tag to double size and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExploreCard : Card {

	public GameObject foodCardPrefab;
	public GameObject itemCardPrefab;
	public GameObject characterCardPrefab;

    public Image tagThreatAdded;
    public Image tagSearchRemoved;

    public bool TagThreatAdded
    {
        get { return tagThreatAdded.enabled; }
        set { tagThreatAdded.enabled = value; }
    }

    public bool TagSearchRemoved
    {
        get { return tagSearchRemoved.enabled; }
        set { tagSearchRemoved.enabled = value; }
    }

    public void Init(Threat threatAdded, bool searchRemoved, string type) {
		// tag: threat added
		if (threatAdded != null) TagThreatAdded = true;
		else TagThreatAdded = false;

        //tag: search removed
        TagSearchRemoved = searchRemoved;

		Sprite sprite = SpriteManager.GetSprite("Explore_" + type);
		SetIllustration(sprite);
	}

	/// <summary>
	/// Each half takes 0.5 seconds and the coroutine waits on both tweens, so a caller yielding on
	/// it resumes only after the full one-second pulse.
	/// </summary>
	public IEnumerator AnimateTag (Image tagToAnimate) {

		// scale up
		Tween scaleUp = tagToAnimate.transform.DOScale(new Vector3(2, 2, 1), 0.5f);
        yield return scaleUp.WaitForCompletion();

        // scale down
        Tween scaleDown = tagToAnimate.transform.DOScale(new Vector3(1f, 1f, 1), 0.5f);
        yield return scaleDown.WaitForCompletion();

	}
}
