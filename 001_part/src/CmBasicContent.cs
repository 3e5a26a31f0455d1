/*
 * Declares basic content: a string-keyed parameter dictionary, plus items that pair a prompt, a
 * CmRK value and parameters, with the content type set to Basic.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class CmBasicDictionary : Dictionary<string,object>
{
}

[Serializable]
public class CmBasicContent : CmContentBase
{
    public CmBasicContent()
    {
        pContentType = CmContentBase.ContentTypes.Basic;
    }

    public CmBasicItem [] pBasicList;
    public int pNumItems;
}

[Serializable]
public class CmBasicItem
{
    public CmPrompt pPrompt;
	public CmRK pRK;
    public CmBasicDictionary pParamList;
}
