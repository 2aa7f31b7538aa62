/*
 * Holds the inspector-assigned sprites keyed by lowercase name and answers static queries by
 * finding the GameObject named "SpriteManager", so its Awake must have run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpriteManager : MonoBehaviour
{
    public List<Sprite> spriteList;
    public Dictionary<string, Sprite> sprites;
    
    void Awake()
    {
        sprites = new Dictionary<string, Sprite>();
        foreach(Sprite sprite in spriteList)
        {
            // Two names that match after lowercasing make Add throw.
            sprites.Add(sprite.name.ToLowerInvariant(), sprite);
        }
    }

    public static Sprite[] GetSprites(string type)
    {
        SpriteManager manager = GameObject.Find("SpriteManager").GetComponent<SpriteManager>();
        // Substring match, not prefix: type "Icon" matches any key containing "icon_", such as
        // "big_icon_x".
        List<string> names = manager.sprites.Keys.ToList().FindAll(k => k.Contains(type.ToLowerInvariant() + "_"));

        List<Sprite> spriteList = new List<Sprite>();

        foreach(string name in names)
        {
            Sprite s;
            manager.sprites.TryGetValue(name, out s);
            if(s != null)
            {
                spriteList.Add(s);
            }
            else
            {
                Debug.LogError("Error finding sprite: " + name);
            }
        }

        return spriteList.ToArray();
    }

    public static Sprite GetSprite(string name)
    {
        SpriteManager manager = GameObject.Find("SpriteManager").GetComponent<SpriteManager>();
        Sprite s;
        // The name is lowercased to match Awake's keys; a miss logs a warning and returns null.
        if(!manager.sprites.TryGetValue(name.ToLowerInvariant(), out s))
            Debug.LogWarning("ERROR GETTING SPRITE: " + name);
        return s;
    }
}
