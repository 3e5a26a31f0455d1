// The screen point that a top-level item's position is measured from.
public enum AnchorSide
{
    /// <summary>
    /// TOP_LEFT comes first, so it is the value of an unset field.
    /// </summary>
    TOP_LEFT,
    TOP,
    CENTER,
    BOTTOM
}
