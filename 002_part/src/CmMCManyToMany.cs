/*
 * Multiple-choice content: question groups with several answers, typed MCManyToMany.
 */
using System;

[Serializable]
public class CmMCManyToMany : CmContentBase
{
    public CmMCManyToMany()
    {
        pContentType = CmContentBase.ContentTypes.MCManyToMany;
    }

    public CmQuestionItem[] pGroupList;
}
