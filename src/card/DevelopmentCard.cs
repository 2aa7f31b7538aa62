/*
 * Builds a development card from a Development or from a quest's reward, laying it out in one of
 * two forms: a one-shot card with no countdown, a wide centered title and two outputs, or a
 * countdown card with a shifted, narrower title and one output. A click, when enabled, hands the
 * card to the HQLevelUpPopup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevelopmentCard : Card
{
	public bool clickable;

	public Sprite nameBarCd;
	public Sprite nameBarNoCD;
	public Image namebarImage;
	public GameObject iconPrefab;

	public Development data;
	public Transform output1Parent;
	public Transform output2Parent;
	public Text output1AmountText;
	public Text output2AmountText;

	public string[] outputs;
	public string[] outputsAmount;

	Vector3 outputScale = new Vector3(1.5f, 1.5f, 1);
	Vector3 titlePosCD = new Vector3(35, 210, 0);
	Vector3 titlePosNoCD = new Vector3(0, 210, 0);
	float titleWidthCD = 248;
	float titleWidthNoCD = 330;

	public void Init(Development development)
	{
		data = development;

		TitleText = development.name;
		// For one-shot cards the empty CountdownText also hides the badge; the second output is
		// always Population.
		if (development.type == "OneShot")
		{
			CountdownText = string.Empty;
			SetNameBarType(false);

			titleText.rectTransform.localPosition = titlePosNoCD;
			titleText.rectTransform.sizeDelta = new Vector2(titleWidthNoCD, titleText.rectTransform.rect.height);

			outputs = new string[2];
			outputsAmount = new string[2];
			outputs[0] = development.rewardType;
			outputsAmount[0] = development.rewardAmount.ToString();
			outputs[1] = "Population";
			outputsAmount[1] = development.populationAmount.ToString();

			output1AmountText.text = "+" + outputsAmount[0];
			output2AmountText.text = "+" + outputsAmount[1];
		}
		else
		{
			CountdownText = development.countdown.ToString();
			SetNameBarType(true);

			titleText.rectTransform.localPosition = titlePosCD;
			titleText.rectTransform.sizeDelta = new Vector2(titleWidthCD, titleText.rectTransform.rect.height);

			outputs = new string[1];
			outputsAmount = new string[1];
			outputs[0] = development.rewardType;
			outputsAmount[0] = development.rewardAmount.ToString();

			output1AmountText.text = "+" + outputsAmount[0];
			output2AmountText.enabled = false;
		}

		SetIllustration("Development", development.name);

		CreateIcons();
	}

	public void Init(Quest quest)
	{
		// Both countdown and maxCountdown start at the quest's rewardCountdown.
		Development dev = new Development();
		dev.Init(quest.developmentType == "OneShot");
		dev.type = quest.developmentType;
		dev.countdown = quest.rewardCountdown;
		dev.maxCountdown = quest.rewardCountdown;
		dev.name = quest.rewardName;
		dev.rewardType = quest.rewardType;
		dev.rewardAmount = quest.rewardAmount;
		Init(dev);

		// An amount of 1 or less hides the number, and the second output slot is hidden in both
		// layouts.
		if (dev.rewardAmount <= 1)
		{
			output1AmountText.gameObject.SetActive(false);
		}
		output2Parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// The first output icon goes under output1Parent and every later one under output2Parent; a
	/// type without an "Icon_" sprite keeps an invisible icon. Existing icons are not removed, so
	/// each Init adds another set.
	/// </summary>
	public void CreateIcons()
	{
		//Create new icons
		for (int i = 0; i < outputs.Length; i++)
		{
			GameObject icon = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
			Image iconImage = icon.GetComponent<Image>();
			iconImage.sprite = SpriteManager.GetSprite("Icon_" + outputs[i]);
			iconImage.color = ColorManager.GetColor(outputs[i]);

			if(iconImage.sprite == null)
			{
				iconImage.enabled = false;
			}

			icon.transform.SetParent(i == 0 ? output1Parent : output2Parent);
			icon.transform.localScale = outputScale;
		}
	}

	private void SetNameBarType(bool cd)
	{
		namebarImage.sprite = cd == false ? nameBarNoCD : nameBarCd;
	}

	public override void Click()
	{
		if (clickable)
		{
			GameObject selectPopup = GameObject.Find("HQLevelUpPopup");

			// The popup is found by object name, so it must be active in the scene.
			if (selectPopup != null)
			{
				HQLevelUpPopup popupUpgrade = selectPopup.GetComponent<HQLevelUpPopup>();
				popupUpgrade.SelectBoonCard(this);
			}
			else
			{
				Debug.LogError("Can't find HQLevelUpPopup gameobject");
			}
		}
	}
}
