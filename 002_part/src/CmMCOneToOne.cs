/*
 * Matching content: a list of prompt, item and answer pairs.
 */
using System;

[Serializable]
public class CmMCOneToOne : CmContentBase
{
    public CmMCOneToOne()
    {
        pContentType = CmContentBase.ContentTypes.MCOneToOne;
    }

    public CmPair[] pPairList;
}
