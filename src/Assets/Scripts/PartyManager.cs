/*
 * Holds the party's character list as static state and answers queries over it. It collects the
 * items, books, injuries and die icon sets that characters carry, clears one, and checks for loss.
 * Load and Save move the list and the party's location ID between this class and a SaveParty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class PartyManager
{
    public static List<CharacterData> allCharacterCards = new List<CharacterData>();
    
    public static void Load(SaveParty party)
    {
		// The saved list itself is taken, not copied, and Save hands the same list back, so edits
		// through either affect both.
		allCharacterCards = party.characters;
		foreach(CharacterData c in allCharacterCards)
		{
                c.illustration = SpriteManager.GetSprite("Character_" + c.gender + "_" + c.illustrationNumber);
		}
		
		// First throws if no location carries the saved ID, so locations must exist before Load.
		LocationMouseEvents.currentLocation = MapGenerator.locations.First(l => l.saveID == party.locationID);
		MarkerMovement.instance.SetToLocation(LocationMouseEvents.currentLocation);
    }
    
    public static SaveParty Save()
    {
		SaveParty party = new SaveParty();
		party.characters = allCharacterCards;
		party.locationID = LocationMouseEvents.currentLocation.saveID;
		
		return party;
    }

	public static void RemoveNewCharacterTraits()
	{
		foreach(CharacterData c in allCharacterCards)
		{
			c.newCharacter = false;
		}
	}

	public static void CheckAliveCharacters()
	{
		// The game is lost once no character is marked mainCharacter, and on turn 1 an achievement
		// also unlocks. The save is deleted before the scene change.
		if(allCharacterCards.FirstOrDefault(c=>c.mainCharacter) == null)
		{
			if(GameProgress.currentTurn == 1)
				Achiever.UnlockAShortStory();
				
			AnalyticsEvents.LoseGameCharacterLost();
			
			SaveManager.DeleteSaveGame();    // delete your save game
			
			EndGame.ChangeScene("LossPartydeath_scene");
		}
	}

	public static List<Modifier> GetAllModifierCards()
	{
		List<Modifier> modifiers = new List<Modifier>();
		
		foreach(CharacterData c in allCharacterCards)
		{
			if(c.modifier != null)
				modifiers.Add(c.modifier);
		}
		
		return modifiers;
	}

	public static List<Book> GetAllBookCards()
	{
		List<Book> books = new List<Book>();
		
		foreach(CharacterData c in allCharacterCards)
		{
			if(c.book != null)
				books.Add(c.book);
		}
		
		return books;
	}

	public static void RemoveBook(Book book)
	{
		foreach(CharacterData c in allCharacterCards)
		{
			// Book has no equality operator of its own, so this compares references and only the
			// character holding this exact object loses it.
			if(c.book == book)
				c.book = null;
		}
	}

	public static List<Injury> GetAllInjuryCards()
	{
		List<Injury> injuries = new List<Injury>();
		
		foreach(CharacterData c in allCharacterCards)
		{
			if(c.injury != null)
				injuries.Add(c.injury);
		}
		
		return injuries;
	}

	public static void RemoveInjury(Injury injury)
	{
		foreach(CharacterData c in allCharacterCards)
		{
			if(c.injury == injury)
				c.injury = null;
		}
	}

	public static List<string[]> GetAllDieIcons()
	{
		List<string[]> dice = new List<string[]>();
		
		foreach(CharacterData c in allCharacterCards)
		{
			string[] dieIcons = c.dieIcons;
			string[] dieIcons2 = c.dieIcons2;
			
			// A character can add zero, one or two arrays, so entries do not line up one-to-one
			// with characters.
			if(dieIcons != null)
				dice.Add(dieIcons);
			if(dieIcons2 != null)
				dice.Add(dieIcons2);
		}
		
		return dice;
	}

	public static void CreateTightCommunityBonus()
	{
		if(ActiveFeatures.GetFeatureState(ActiveFeature.TightCommunity_Bonus))
		{
			CharacterGenerator gen = new CharacterGenerator();

			CharacterData data = new CharacterData();
			gen = new CharacterGenerator();
			data = new CharacterData();
			data.Init(gen, true);
			gen = new CharacterGenerator();
			data = new CharacterData();
			data.Init(gen, true);
		}
	}
}
