/*
 * A prompt whose audio is a dictionary of string lists keyed by string.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CmPrompt
{
    public Dictionary<string, CmStringList> pAudio;
}
