// Stand-in for the game's web service: it keeps the reveal data (how far the picture reveal of the counting
// games has gone) that a game stores, and answers it back when asked.
public enum WsServiceType
{
    GET_REVEAL_DATA
}

public enum WsServiceEvent
{
    COMPLETE,
    ERROR
}

public delegate void WsServiceEventHandler(WsServiceType inType, WsServiceEvent inEvent, float inProgress, object inObject, object inUserData);

public class RevealData
{
    public int Index;
}

public class WsWebService
{
    private static RevealData mRevealData = null;

    public static void GetRevealData(WsServiceEventHandler inHandler, object inUserData)
    {
        inHandler(WsServiceType.GET_REVEAL_DATA, WsServiceEvent.COMPLETE, 1.0f, mRevealData, inUserData);
    }

    public static void SetRevealData(RevealData inData, WsServiceEventHandler inHandler, object inUserData)
    {
        mRevealData = inData;
    }
}
