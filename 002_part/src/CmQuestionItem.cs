/*
 * One question group: prompt, optional display area and kept answers.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CmQuestionItem
{
    public CmPrompt pPrompt;
    public CmDisplayArea pDisplayArea;
    public List<CmAnswerItem> pAnswerList;
}
