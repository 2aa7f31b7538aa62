/*
 * Plain data holder for one party member; both initializers register the instance in
 * PartyManager.allCharacterCards (Init only when addToParty is true), and GiveBook and GiveItem
 * each clear the other slot, so a character carries a book or a modifier but not both.
 */
using UnityEngine;

public class CharacterData  {

	public string name { get; set; }
	public string gender { get; set; }
	public Sprite illustration;
	public int illustrationNumber { get; set; }
	public string[] dieIcons { get; set; }
	public string[] dieIcons2 { get; set; }
	public bool mainCharacter { get; set; }
	public bool newCharacter { get; set; }
	public Modifier skill { get; set; }
	public Modifier modifier { get; set; }
	public Book book { get; set; }
	public Injury injury { get; set; }

	public void InitMainCharacter (string name, string gender, Sprite illustration, string[] dieIcons, string[] dieIcons2) {
		this.name = name;
		this.gender = gender;
		this.illustration = illustration;
		this.dieIcons = dieIcons;
		this.dieIcons2 = dieIcons2;
		mainCharacter = true;
		newCharacter = false;
		PartyManager.allCharacterCards.Add(this);
		// Only the last character of the sprite name becomes the number, e.g. a name ending in 3
		// gives 3; int.Parse throws if that character is not a digit, so only single-digit numbers
		// fit.
		string illustrationName = illustration.name[illustration.name.Length - 1].ToString();
		illustrationNumber = int.Parse(illustrationName);
	}

	public void Init(CharacterGenerator cg, bool addToParty = true) {
		name = cg.name;
		gender = cg.gender;
		illustration = IllustrationManager.GetSprite(gender, cg.illustrationNumber);
		illustrationNumber = cg.illustrationNumber;
		dieIcons = cg.die;
		skill = cg.skill;
		newCharacter = true;
		if (addToParty) PartyManager.allCharacterCards.Add(this);
	}

	/// <summary>
	/// Decided by dieIcons2 being set, not by the mainCharacter flag; Init leaves dieIcons2 unset,
	/// so characters built from a CharacterGenerator report false.
	/// </summary>
	public bool IsMainCharacter() {
		return dieIcons2 != null;
	}

	public void GiveBook (Book newBook) {
		book = newBook;
		modifier = null;
	}

	public void GiveItem (Modifier newModifier) {
		modifier = newModifier;
		book = null;
	}
}
