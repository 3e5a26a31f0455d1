using System;

// One pair of CmMCOneToOne: a prompt, the item to match and its answer.
[Serializable]
public class CmPair
{
    public CmPrompt pPrompt;
    public CmPairItem pMatchContent;
    public CmPairItem pAnswer;
}
