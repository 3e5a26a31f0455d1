/*
 * A display area tagged with the id shared by its pair.
 */
using System;

[Serializable]
public class CmPairItem : CmDisplayArea
{
    public int pPairID;
}
