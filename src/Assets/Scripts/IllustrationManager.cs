/*
 * Tracks character illustration numbers per gender alongside sprite lists loaded from
 * SpriteManager. Init must run first: it fills the sprite lists and numbers them from 1, and
 * GetSprite turns a number back into a list index. Any gender other than "Male" uses the female
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public static class IllustrationManager
{
	public static List<int> availableMaleIllustrations;
	public static List<int> availableFemaleIllustrations;
    public static List<Sprite> maleSprites;
    public static List<Sprite> femaleSprites;
    
    public static SpriteManager sm;
	
	public static void Init()
	{
		availableMaleIllustrations = new List<int>();
		availableFemaleIllustrations = new List<int>();

        maleSprites = new List<Sprite>();
        femaleSprites = new List<Sprite>();

		maleSprites.AddRange(SpriteManager.GetSprites("Character_Male").ToList());
        femaleSprites.AddRange(SpriteManager.GetSprites("Character_Female").ToList());

		for(int i = 0; i < maleSprites.Count; i++)
		{
			// Numbers are 1-based, so 3 sprites give 1, 2, 3.
			availableMaleIllustrations.Add(i+1);
		}

		for(int i = 0; i < femaleSprites.Count; i++)
		{
			availableFemaleIllustrations.Add(i+1);
		}
	}
	
    static Sprite LoadSprite(string gender, int illustrationNumber, string type = "full")
    {
		Sprite sprite = SpriteManager.GetSprite("Character_" + gender + illustrationNumber.ToString());
		
		if(sprite == null)
		    Debug.LogError("ERROR LOADING SPRITE IN ILLUSTRATIONMANAGER");
		    
		return sprite;
    }

    public static int ReserveRandomIllustration(string gender)
    {
		if(gender == "Male")
		{
			// Takes the last number and moves it to the front instead of removing it, so numbers
			// cycle. For example, [1,2,3] returns 3 and becomes [3,1,2], and 2 comes next. An
			// empty list throws here.
			int illustrationNumber = availableMaleIllustrations[availableMaleIllustrations.Count - 1];
			availableMaleIllustrations.Remove(illustrationNumber);
			availableMaleIllustrations.Insert(0, illustrationNumber);

			return illustrationNumber;
		}
		else
		{
			int illustrationNumber = availableFemaleIllustrations[availableFemaleIllustrations.Count - 1];
			availableFemaleIllustrations.Remove(illustrationNumber);
			availableFemaleIllustrations.Insert(0, illustrationNumber);

			return illustrationNumber;
		}
    }
    
    public static Sprite GetSprite(string gender, int illustrationNumber)
    {
        Sprite sprite;
        // Undoes the 1-based numbering, so number 1 is index 0.
        int index = illustrationNumber - 1;
        
        if(gender == "Male")
        {
            sprite = maleSprites[index];
        }
        else
        {
            sprite = femaleSprites[index];
        }
        
        return sprite;
    }
}
