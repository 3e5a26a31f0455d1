/*
 * Shown content: text, image per size, voice-overs per actor, row key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CmDisplayArea
{
    public CmStringList pText;
    public Dictionary<string, string> pImage;
    public Dictionary<string, CmStringList> pVo;
    public CmRK pRK;
}
