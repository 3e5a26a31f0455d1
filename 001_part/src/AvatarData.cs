using System;
using System.Collections.Generic;
using UnityEngine;

// The avatar: the web service's category of each part type (its place in mCategories, from 1), the parts whose
// mesh is swapped, and the textures and offsets chosen for each part, kept for the run.
public class AvatarData
{
    private static string[] mCategories = { "Eyes", "Mouth", "Skin", "Feet", "Hair", "Hat", "Head", "Legs", "Top", "Wing", "Tail" };
    private static string[] mMeshSwapParts = { "Feet", "Hair", "Hat", "Legs", "Top", "Wing", "Tail" };
    private static Dictionary<string, string> mTextures = new Dictionary<string, string>();
    private static Dictionary<string, Vector3> mOffsets = new Dictionary<string, Vector3>();

    public static int GetCategoryID(string inPartName)
    {
        return Array.IndexOf(mCategories, inPartName) + 1;
    }

    public static string GetPartType(int inCategoryID)
    {
        return inCategoryID > 0 && inCategoryID <= mCategories.Length ? mCategories[inCategoryID - 1] : "";
    }

    public static bool IsMeshSwap(string inPartName)
    {
        return Array.IndexOf(mMeshSwapParts, inPartName) >= 0;
    }

    public static void SetStyleTexture(string inPartType, string inTextureName, int inIndex)
    {
        mTextures[inPartType + "/" + inIndex] = inTextureName;
    }

    public static string GetStyleTexture(string inPartType, int inIndex)
    {
        string name;
        return mTextures.TryGetValue(inPartType + "/" + inIndex, out name) ? name : null;
    }

    public static void SetStyleOffset(string inPartType, Vector3 inOffset, int inIndex)
    {
        mOffsets[inPartType + "/" + inIndex] = inOffset;
    }

    public static Vector3 GetStyleOffset(string inPartType, int inIndex)
    {
        Vector3 offset;
        return mOffsets.TryGetValue(inPartType + "/" + inIndex, out offset) ? offset : Vector3.zero;
    }
}
