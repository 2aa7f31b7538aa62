/*
 * Lays out the party screen each time it is enabled. It places five placeholder slots in a row,
 * then a card for each character at the same positions, with item, book and injury cards under
 * their owner. Slots not covered by a character are shown open, and those at or past
 * GameProgress.partySize are closed. Disabling destroys everything under partyParent, so the next
 * enable rebuilds from PartyManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PartyInspector : MonoBehaviour
{
	public GameObject canvas;
	
	[SerializeField] GameObject diePrefab;
	[SerializeField] GameObject characterPrefab;
	[SerializeField] GameObject itemPrefab;
	[SerializeField] GameObject bookPrefab;
	[SerializeField] GameObject injuryPrefab;

	[SerializeField] GameObject partySlotPrefab;
	
	[SerializeField] Transform partyParent;

	public float characterOffset;
	public float dieOffset;
	public float die2Offset;
	public float itemOffset;
	public float injuryOffset;
    
	public Transform cardSpawnTop;
	public Transform cardSpawnBottom;

    float cardTweenTime = 0.25f;
    float cardTweenDelay = 0.05f;

    Vector3 dieScale = new Vector3(0.8f, 0.8f, 1f);

	List<PartySlot> slots;
	
	void OnEnable()
	{
		// The list is recreated on each enable because OnDisable destroyed the slot objects it
		// held.
		slots = new List<PartySlot>();
		Init();
	}
	
	void OnDisable()
	{
		foreach(Transform child in partyParent)
		{
			Destroy(child.gameObject);
		}
	}
	
	public void Init()
	{
		int partyCards = 5;
		float cardWidth = 270;
		// Integer division makes 5 / 2 equal 2, so partyWidth is 540 and slot x values run -540,
		// -270, 0, 270, 540, centred on zero. With 4 cards it becomes 540 - 135 = 405, giving
		// -405, -135, 135, 405.
		float partyWidth = ((partyCards / 2) * cardWidth);

		// even number correction (evenly distribute cards around world center)
		if (partyCards % 2 == 0)
			partyWidth -= cardWidth / 2;

		int i = 0;
		
		for(int s = 0; s < partyCards; s++)
		{
			Vector3 newDefaultPos = new Vector3((s * cardWidth) - partyWidth, characterOffset, 0);

			GameObject newDummyCharacterCard = Instantiate(partySlotPrefab);
			newDummyCharacterCard.transform.SetParent(partyParent);
			newDummyCharacterCard.transform.localScale = Vector3.one;
			newDummyCharacterCard.transform.localPosition = newDefaultPos;
			slots.Add(newDummyCharacterCard.GetComponent<PartySlot>());
		}
		
		foreach(CharacterData c in PartyManager.allCharacterCards)
		{
            Vector3 spawnPos = cardSpawnTop.localPosition;
            // Character i takes the x of slot i, so characters fill the first slots and the slot
            // loop below starts where this one stopped.
            Vector3 newPos = new Vector3((i * cardWidth) - partyWidth, characterOffset, 0);
            Vector3 dir = (newPos - spawnPos).normalized;

            // Cards are created at the origin and then moved to their local position.
            CharacterCard newCharacterCard = Card.InstantiateCard(characterPrefab, Vector3.zero, partyParent) as CharacterCard;
            newCharacterCard.Init(c, c.skill);
            newCharacterCard.transform.localPosition = newPos;
            newCharacterCard.ShowDice(true, true);

			if(c.modifier != null)
			{
                spawnPos = cardSpawnBottom.localPosition;
                Vector3 itemPos = new Vector3(newPos.x, newPos.y + itemOffset, newPos.z);
                dir = (itemPos - spawnPos).normalized;

                ItemCard newItemCard = Card.InstantiateCard(itemPrefab, Vector3.zero, partyParent) as ItemCard;
                newItemCard.Init(c.modifier);
                newItemCard.owner = newCharacterCard;
                newItemCard.transform.localPosition = itemPos;
			}
			
			if(c.book != null)
			{
                spawnPos = cardSpawnBottom.localPosition;
                Vector3 bookPos = new Vector3(newPos.x, newPos.y + itemOffset, newPos.z);
                dir = (bookPos - spawnPos).normalized;

                BookCard newBookCard = Card.InstantiateCard(bookPrefab, Vector3.zero, partyParent) as BookCard;
				newBookCard.owner = newCharacterCard;
                newBookCard.Init(c.book);
                newBookCard.transform.localPosition = bookPos;
            }

			if(c.injury != null)
			{
                spawnPos = cardSpawnBottom.localPosition;
                Vector3 injuryPos = new Vector3(newPos.x, newPos.y + injuryOffset, newPos.z);
                dir = (injuryPos - spawnPos).normalized;
                InjuryCard newInjuryCard = Card.InstantiateCard(injuryPrefab, Vector3.zero, partyParent) as InjuryCard;
				newInjuryCard.Init(c.injury);
                newInjuryCard.owner = newCharacterCard;
                // Setting the front active and the back inactive shows the injury card face up
                // without a flip.
                newInjuryCard.flipCard.cardFront.gameObject.SetActive(true);
                newInjuryCard.flipCard.cardBack.gameObject.SetActive(false);
                newInjuryCard.transform.localPosition = injuryPos;
			}
			
			i++;
		}

		// The index i continues from the character count. For example, 3 characters with partySize
		// 4 leave slot 3 open and slot 4 closed.
		for(; i < partyCards; i++)
		{
			slots[i].gameObject.SetActive(true);
			slots[i].SetOpen();

			if(i >= GameProgress.partySize)
			{
				slots[i].Close();
			}
		}
	}

	public IEnumerator UnlockAnimation()
	{
		// Index partySize is the first closed slot, so this needs partySize below 5 and the slot
		// list built by Init.
		yield return StartCoroutine(slots[GameProgress.partySize].Open());
	}
}
