/*
 * One sequence: its prompt and its capped slots in document order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CmSequence
{
    public CmPrompt pPrompt;
    public List<CmSeqItem> pSeq;
}
