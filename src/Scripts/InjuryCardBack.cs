/*
 * Back face of an injury card. Init reads the InjuryCard on the same GameObject and copies its
 * title, countdown text, illustration and negatives, then builds negative icons much as DieCard
 * does. It depends on that InjuryCard's Init having run first, since data and negatives come from
 * it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using I2.Loc;

public class InjuryCardBack : MonoBehaviour {

	[SerializeField] GameObject iconPrefab;
	[SerializeField] Text titleText;
	[SerializeField] Image countdown;
	[SerializeField] Text countdownText;
	[SerializeField] Image illustration;
	
	[SerializeField] Transform negativeParent;

	public string[] negatives;
	public string negativeType;
	public string negativeTrigger;
	Vector3 outputScale = new Vector3(1, 1, 1);

    public string TitleText
    {
        get { return titleText.text; }
        // The setter stores the localized text found under CardTitle/ plus the value, so the
        // getter returns the translation, not the key.
        set { titleText.text = ScriptLocalization.Get("CardTitle/" + value); }
    }
    public string CountdownText {
		get { return countdownText.text; }
		set { countdownText.text = value; }
	}

	public void SetIllustration(string cardType, string illustrationName) {
		Sprite sprite = SpriteManager.GetSprite(cardType + "_" + illustrationName);
		// A missing sprite keeps the current illustration instead of clearing it.
		if (sprite != null) illustration.sprite = sprite;
	}

	public void Init () {
		// back
		InjuryCard injuryCard = GetComponent<InjuryCard>();
		TitleText = injuryCard.data.name;
		CountdownText = injuryCard.CountdownText;

		SetIllustration("Injury", injuryCard.data.name);

		negativeType = injuryCard.negativeType;
		negatives = injuryCard.negatives;
		negativeTrigger = injuryCard.negativeTrigger;
		if (negatives != null) {
			// Same trigger rule as on the front: an Icon_Roll icon appears only for a non-empty
			// trigger that is not None and differs from the spend type.
			if (negativeTrigger != "None" && negativeTrigger.Length > 0 && negativeTrigger != negativeType) {
				GameObject rerollObject = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
				rerollObject.GetComponent<Image>().sprite = SpriteManager.GetSprite("Icon_Roll" + negativeTrigger);
				rerollObject.GetComponent<Image>().color = ColorManager.GetColor(negativeTrigger);
				rerollObject.transform.SetParent(negativeParent);
				rerollObject.transform.localScale = outputScale;
			}

			for (int i = 0; i < negatives.Length; i++) {
				GameObject iconObject = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
				string image;
				if (negativeType.Length > 0) image = "Icon_One" + negativeType + "IsSpent";
				else image = "Icon_" + negatives[i];
				iconObject.GetComponent<Image>().sprite = SpriteManager.GetSprite(image);
				// Unlike DieCard, every icon here is tinted by negativeType, even when the icon
				// image comes from the negative's own string.
				iconObject.GetComponent<Image>().color = ColorManager.GetColor(negativeType);
				iconObject.transform.SetParent(negativeParent);
				iconObject.transform.localScale = outputScale;
			}
		}
	}
}
