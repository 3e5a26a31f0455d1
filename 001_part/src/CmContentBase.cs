using System;

// The base of the content that CmInterface.GetContent builds.
[Serializable]
public class CmContentBase
{
    public enum ContentTypes
    {
        Basic,
        MCOneToOne,
        MCManyToMany,
        Sequence
    }

    public ContentTypes pContentType;
}
