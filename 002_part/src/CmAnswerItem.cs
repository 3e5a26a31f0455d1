/*
 * A display area for one answer choice, flagged correct or not.
 */
using System;

[Serializable]
public class CmAnswerItem : CmDisplayArea
{
    public bool pbCorrect;
}
