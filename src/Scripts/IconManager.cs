/*
 * Caches the sprites SpriteManager returns for type "Icon", keyed by name; Init must run first,
 * after SpriteManager's Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public static class IconManager
{
    private static Dictionary<string, Sprite> icons;
    private static Sprite[] sprites;
    
    public static void Init()
    {
        icons = new Dictionary<string, Sprite>();
        sprites = SpriteManager.GetSprites("Icon");
        foreach (Sprite s in sprites)
        {
            icons.Add(s.name, s);
        }
    }

    public static Sprite GetSprite(string name)
    {
        Sprite result;
        // Missing names return null, not an exception.
        icons.TryGetValue("Icon_" + name, out result);
        return result;
    }
}
