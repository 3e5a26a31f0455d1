/*
 * Serializable settings for one UI item, anchored top-left unless changed.
 */
using UnityEngine;

[System.Serializable]
public class UiItemInfo
{
    public string _Name = "";
    public Texture _Bitmap;
    public Vector2 _Pos;
    public int _Priority;
    public AnchorSide _Anchor = AnchorSide.TOP_LEFT;
}
