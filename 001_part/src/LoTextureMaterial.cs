/*
 * Serializable record tying a texture name to a renderer's material slot and property.
 */
using UnityEngine;

[System.Serializable]
public class LoTextureMaterial
{
    public string _TextureName;
    public Renderer _Renderer = null;
    public int _MaterialIndex;
    public string _MaterialProperty;
}
