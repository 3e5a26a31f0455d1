using System;

// One slot of a sequence: a tile to place (DIST), a fixed one (INFORMATION) or one shown filled in (SAMPLE).
[Serializable]
public class CmSeqItem : CmDisplayArea
{
    public enum slotType
    {
        DIST,
        INFORMATION,
        SAMPLE
    }

    public slotType pDisplayType;
}
