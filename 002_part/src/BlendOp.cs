// For a blit: One takes the source's part of a pixel, Zero keeps the destination's.
public enum BlendOp
{
    /// <summary>
    /// Zero comes first, so it is the value of an unset field.
    /// </summary>
    Zero,
    One
}
