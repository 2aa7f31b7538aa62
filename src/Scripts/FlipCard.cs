/*
 * Flips a card between its two faces by squeezing one face's X scale to zero and then growing the
 * other, 0.25 seconds per half. Flip starts the AnimateFlip coroutine, flipped records whether the
 * back is showing, and CardExpander's helpers are cleared when a flip starts and rebuilt for the
 * expanded card between the two halves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FlipCard : MonoBehaviour 
{
    public Transform cardBack;
    public Transform cardFront;
    public bool flipped = false;
    
    public bool animating = false;
    float tweenTime = 0.25f;

    public void Flip(bool forceFront = false)
    {
        #region AnimatePhase
        // A forced return to the front starts even in the middle of an animation; a normal flip is
        // ignored while either face is still tweening.
        if (forceFront)
        {
            StartCoroutine(AnimateFlip(forceFront));
            return;
        }

        if (!DOTween.IsTweening(cardBack) && !DOTween.IsTweening(cardFront))
        {
            StartCoroutine(AnimateFlip(forceFront));
        }
        #endregion
    }

    IEnumerator AnimateFlip(bool forceFront = false)
    {
        SFX.Play("CardFlip", 1f);
		CardExpander.instance.CleanUpHelpers();

        // Forcing kills running tweens and hides the back at once, so only the front's scale-up
        // remains; flipped becomes false whichever face was showing.
        if (forceFront)
        {
            cardBack.DOKill();
            cardFront.DOKill();
            flipped = false;
            cardBack.localScale = new Vector3(0, 1, 1);
            cardBack.gameObject.SetActive(false);
            cardFront.DOScaleX(1, tweenTime);
            yield return new WaitForSeconds(tweenTime);
        }
        // cardFront -> cardBack
		else if (!flipped) {
			flipped = !flipped;
			cardBack.gameObject.SetActive(true);
			cardBack.localScale = new Vector3(0, 1, 1);
			Tween scaleDown = cardFront.DOScaleX(0, tweenTime);
			yield return scaleDown.WaitForCompletion();
			// Helpers are rebuilt only once the front has fully collapsed and before the back
			// expands; the back-to-front branch mirrors this with false.
			CardExpander.instance.CreateIconHelpers(CardExpander.expandedCard, true);
			Tween scaleUp = cardBack.DOScaleX(1, tweenTime);
			yield return scaleUp.WaitForCompletion();
		} 
		// cardBack -> cardFront
		else {	
			flipped = !flipped;		
			Tween scaleDown = cardBack.DOScaleX(0, tweenTime);
			yield return scaleDown.WaitForCompletion();
			cardBack.gameObject.SetActive(false);
			CardExpander.instance.CreateIconHelpers(CardExpander.expandedCard, false);
			Tween scaleUp = cardFront.DOScaleX(1, tweenTime);
			yield return scaleUp.WaitForCompletion();
		}
	}

}
