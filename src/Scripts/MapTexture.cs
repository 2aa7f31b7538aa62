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
        MeshRenderer m = instance.GetComponent<MeshRenderer>();
        m.material.mainTexture = instance.textureList[i];
    }


}
