/*
 * Swaps the map mesh's main texture for the textureList entry at an index, through the instance
 * recorded in Awake, so the list needs one texture per season.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapTexture : MonoBehaviour
{
    public List<Texture> textureList;
    public static MapTexture instance;

    void Awake()
    {
        instance = this;
    }

    public static void ChangeMapTexture(int i)
    {
        MeshRenderer meshRenderer = instance.GetComponent<MeshRenderer>();
        meshRenderer.material.mainTexture = instance.textureList[i];
    }


}
