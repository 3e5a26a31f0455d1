/*
 * Sequence content: a list of sequences, tagged with the Sequence type.
 */
using System;

[Serializable]
public class CmSeqContent : CmContentBase
{
    public CmSeqContent()
    {
        pContentType = CmContentBase.ContentTypes.Sequence;
    }

    public CmSequence[] pSeqList;
}
