/*
 * Shows the reward choice after an HQ level-up. On enable it reads the per-level reward table from
 * the HQLevelUpRewards resource and builds three developments: food, character and item. These
 * appear as clickable, outlined cards in a row, and the popup scales in. SelectBoonCard locks
 * every card and moves the chosen one out of boonParent. That keeps it safe from OnDisable, which
 * destroys whatever is still under boonParent.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using SimpleJSON;

public class HQLevelUpPopup : MonoBehaviour {

	public GameObject developmentCardPrefab;
    public Transform boonParent;

	public DevelopmentCard selectedBoonCard;

    List<DevelopmentCard> boonCards;
    void OnEnable () {
        TextAsset asset = Resources.Load("HQLevelUpRewards") as TextAsset;
        var json = JSON.Parse(asset.text);

        selectedBoonCard = null;
        boonCards = new List<DevelopmentCard>();
        boons = new List<Development>();

        // Level entries start at zero, so HQ level 1 reads the first entry; HQLevel 0 would index
        // -1.
        int levelIndex = GameProgress.HQLevel - 1;

        Development garden = new Development();
        garden.Init(false);
        garden.name = "Garden";
        garden.countdown = json["Levels"][levelIndex]["Food"]["Countdown"].AsInt;
        // The countdown starts full, so maxCountdown records its starting length.
        garden.maxCountdown = garden.countdown;
        garden.rewardType = "Food";
        garden.rewardAmount = json["Levels"][levelIndex]["Food"]["Amount"].AsInt;

        boons.Add(garden);

        Development commons = new Development();
        commons.Init(false);
        commons.name = "Commons";
        commons.countdown = json["Levels"][levelIndex]["Character"]["Countdown"].AsInt;
        commons.maxCountdown = commons.countdown;
        commons.rewardType = "Character";
        commons.rewardAmount = json["Levels"][levelIndex]["Character"]["Amount"].AsInt;
        
        boons.Add(commons);

        Development workshop = new Development();
        workshop.Init(false);
        workshop.name = "Workshop";
        workshop.countdown = json["Levels"][levelIndex]["Item"]["Countdown"].AsInt;
        workshop.maxCountdown = workshop.countdown;
        workshop.rewardType = "Item";
        workshop.rewardAmount = json["Levels"][levelIndex]["Item"]["Amount"].AsInt;

        boons.Add(workshop);

        // Places the three cards at x = -250, 0 and 250, matching the order of boons.
        float spacingX = -250;
        for (int i = 0; i < 3; i++) {
            var card = Card.InstantiateCard(developmentCardPrefab, Vector3.zero, boonParent) as DevelopmentCard;
            var cardPosition = new Vector3(spacingX, 0, 0);
            card.transform.localPosition = cardPosition;

            card.Init(boons[i]);
            card.clickable = true;
            boonCards.Add(card);

            spacingX += 250;
        }

        foreach (var card in boonCards) {
            card.GetComponent<CardOutline>().SetEnabled(true);
        }

        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.25f);

        SFX.Play("drawing_a_boon");
	}

	void OnDisable () {
        foreach (Transform child in boonParent) {
            Destroy(child.gameObject);
        }
	}

    List<Development> boons;

	public void SelectBoonCard (DevelopmentCard selectedCard) {

		foreach (var card in boonCards) {
			card.clickable = false;
		}

		selectedBoonCard = selectedCard;

		// Reparenting keeps the chosen card alive when OnDisable clears boonParent.
		selectedBoonCard.transform.SetParent(UI.instance.mapView.transform);
	}
}
