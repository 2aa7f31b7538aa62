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
			availableMaleIllustrations.Add(i+1);
		}

		for(int i = 0; i < femaleSprites.Count; i++)
		{
			availableFemaleIllustrations.Add(i+1);
		}
	}
	
    static Sprite LoadSprite(string gender, int illustrationNumber, string type = "full")
    {
		string illustration = (illustrationNumber.ToString());
		Sprite sprite = SpriteManager.GetSprite("Character_" + gender + illustration);
		
		if(sprite == null)
		    Debug.LogError("ERROR LOADING SPRITE IN ILLUSTRATIONMANAGER");
		    
		return sprite;
    }

    public static int ReserveRandomIllustration(string gender)
    {
		if(gender == "Male")
		{
			int i = availableMaleIllustrations[availableMaleIllustrations.Count - 1];
			availableMaleIllustrations.Remove(i);
			availableMaleIllustrations.Insert(0, i);

			return i;
		}
		else
		{
			int i = availableFemaleIllustrations[availableFemaleIllustrations.Count - 1];
			availableFemaleIllustrations.Remove(i);
			availableFemaleIllustrations.Insert(0, i);

			return i;
		}
    }
    
    public static Sprite GetSprite(string gender, int illustrationNumber)
    {
        Sprite sprite;
        int i = illustrationNumber - 1;
        
        if(gender == "Male")
        {
            sprite = maleSprites[i];
        }
        else
        {
            sprite = femaleSprites[i];
        }
        
        return sprite;
    }
}
