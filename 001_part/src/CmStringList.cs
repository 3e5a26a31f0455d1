/*
 * A serializable list of strings, used as CmPrompt's audio values.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CmStringList : List<string>
{
}
