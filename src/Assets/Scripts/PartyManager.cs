using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class PartyManager
{
    public static List<CharacterData> allCharacterCards = new List<CharacterData>();
    
    public static void Load(SaveParty party)
    {
		allCharacterCards = party.characters;
		foreach(CharacterData c in allCharacterCards)
		{
                c.illustration = SpriteManager.GetSprite("Character_" + c.gender + "_" + c.illustrationNumber);
		}
		
		LocationMouseEvents.currentLocation = MapGenerator.locations.First(l => l.saveID == party.locationID);
		MarkerMovement.instance.SetToLocation(LocationMouseEvents.currentLocation);
    }
    
    public static SaveParty Save()
    {
		SaveParty s = new SaveParty();
		s.characters = allCharacterCards;
		s.locationID = LocationMouseEvents.currentLocation.saveID;
		
		return s;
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

	public static void RemoveBook(Book b)
	{
		foreach(CharacterData c in allCharacterCards)
		{
			if(c.book == b)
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

	public static void RemoveInjury(Injury i)
	{
		foreach(CharacterData c in allCharacterCards)
		{
			if(c.injury == i)
				c.injury = null;
		}
	}

	public static List<string[]> GetAllDieIcons()
	{
		List<string[]> dice = new List<string[]>();
		
		foreach(CharacterData c in allCharacterCards)
		{
			string[] d = c.dieIcons;
			string[] d2 = c.dieIcons2;
			
			if(d != null)
				dice.Add(d);
			if(d2 != null)
				dice.Add(d2);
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
