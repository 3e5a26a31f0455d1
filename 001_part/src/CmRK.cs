using System;

// The key of a content row, handed back with each result.
[Serializable]
public class CmRK
{
    public string pKey;

    public CmRK(string inKey)
    {
        pKey = inKey;
    }
}
