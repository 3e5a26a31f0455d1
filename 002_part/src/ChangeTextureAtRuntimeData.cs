/*
 * Serializable pair holding an integer material index and a Texture.
 */
using UnityEngine;

[System.Serializable]
public class ChangeTextureAtRuntimeData
{
	public int		_MaterialIndex;
	public Texture	_Texture;
}
