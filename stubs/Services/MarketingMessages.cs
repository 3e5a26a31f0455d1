// Stand-in for the web service's marketing messages (the news screen): served from MarketingMessages.xml beside
// this file (copied to the output), whose image URLs point into data/.
using System;
using System.IO;
using System.Xml.Serialization;

public class MarketingMsgRequest
{
    public string AppInstallID;
    public bool ByProductGroup;
}

public class MarketingMessage
{
    public string MessageAlert;
    public string MessageText;
    public string ImageUrl;
}

public class ArrayOfMarketingMessage
{
    [XmlElement("MarketingMessage")]
    public MarketingMessage[] MarketingMessages;

    public static bool pIsReady { get; set; }
    public static ArrayOfMarketingMessage pMarketingMessageData { get; private set; }

    public static void GetMarketingMessages(MarketingMsgRequest inRequest)
    {
        using (FileStream file = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Services", "MarketingMessages.xml")))
        {
            pMarketingMessageData = (ArrayOfMarketingMessage)new XmlSerializer(typeof(ArrayOfMarketingMessage)).Deserialize(file);
        }
        pIsReady = true;
    }
}
