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
        var N = JSON.Parse(asset.text);

        selectedBoonCard = null;
        boonCards = new List<DevelopmentCard>();
        boons = new List<Development>();

        int levelIndex = GameProgress.HQLevel - 1;

        Development d = new Development();
        d.Init(false);
        d.name = "Garden";
        d.countdown = N["Levels"][levelIndex]["Food"]["Countdown"].AsInt;
        d.maxCountdown = d.countdown;
        d.rewardType = "Food";
        d.rewardAmount = N["Levels"][levelIndex]["Food"]["Amount"].AsInt;

        boons.Add(d);

        Development d2 = new Development();
        d2.Init(false);
        d2.name = "Commons";
        d2.countdown = N["Levels"][levelIndex]["Character"]["Countdown"].AsInt;
        d2.maxCountdown = d2.countdown;
        d2.rewardType = "Character";
        d2.rewardAmount = N["Levels"][levelIndex]["Character"]["Amount"].AsInt;
        
        boons.Add(d2);

        Development d3 = new Development();
        d3.Init(false);
        d3.name = "Workshop";
        d3.countdown = N["Levels"][levelIndex]["Item"]["Countdown"].AsInt;
        d3.maxCountdown = d3.countdown;
        d3.rewardType = "Item";
        d3.rewardAmount = N["Levels"][levelIndex]["Item"]["Amount"].AsInt;

        boons.Add(d3);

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

		selectedBoonCard.transform.SetParent(UI.instance.mapView.transform);
	}
}
