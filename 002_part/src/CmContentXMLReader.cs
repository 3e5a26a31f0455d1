/*
 * Turns one content Item element into the CmContentBase subclass that a content type names; it is
 * built with the actor names and image sizes that filter what is kept. ReadList first pulls the
 * Item elements of one named List; Read then takes at most inCount child elements with the type's
 * tag and converts each one through BasicItem, Pair, Group or Sequence. Those methods share Area,
 * which fills text, voice-over, images and row key, and Prompt; both use Keyed and List to split
 * the attribute strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

// The content files' XML form (this project's own): a List per lesson table, an Item per LoadContentFile, and in
// it what GetContent builds for its type (BasicContent: Basic, MCContentOneToOne: Pair, MCContentMany: Group,
// SeqContent: Sequence):
//   <Content><List name="JigsawContentAtoH"><Item>
//     <Basic rk="Jg1" prompt="Host:JgFind"><Int name="N" value="3"/><String name="S" value="x"/><Answer name="A" .../></Basic>
//     <Pair id="1" prompt="Host:CnFind"><Match .../><Answer .../></Pair>
//     <Group prompt="Host:Q1|Q2"><Display .../><Answer correct="1" .../><Answer .../></Group>
//     <Sequence prompt="Host:SqFind"><Slot type="DIST|INFORMATION|SAMPLE" .../></Sequence>
//   </Item></List></Content>
// Display, Answer, Match and Slot take rk="Cr1" text="A|a" image="85x85:ImgA;525x394:ImgB" vo="Host:VoA|VoA2";
// audio keeps only the actors, images only the sizes that GetContent asks for. Basic's children are its pParamList
// (Int: a boxed int, String, Answer: a CmAnswerItem); a Pair's id is both items' pPairID.
public class CmContentXMLReader
{
    private string[] mActors;
    private string[] mImageSizes;

    public CmContentXMLReader(string[] inActors, string[] inImageSizes)
    {
        mActors = inActors;
        mImageSizes = inImageSizes;
    }

    /// <summary>
    /// Only List elements directly under the root element are searched, and the result is empty if
    /// no List has that name.
    /// </summary>
    public static List<XmlElement> ReadList(string inXML, string inListName)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(inXML);
        List<XmlElement> items = new List<XmlElement>();
        foreach (XmlElement item in doc.DocumentElement.SelectNodes("List[@name='" + inListName + "']/Item"))
        {
            items.Add(item);
        }
        return items;
    }

    /// <summary>
    /// inSelection is read only for the group and sequence types: MCContentMany needs UseDisplay as
    /// a bool and NumCorrect and NumDistract as ints, and SeqContent needs MaxSeqLength as an int.
    /// A missing key throws. An unknown type logs an error and returns null.
    /// </summary>
    public CmContentBase Read(XmlElement inItem, string inContentType, int inCount, Dictionary<string, object> inSelection)
    {
        switch (inContentType)
        {
            case "BasicContent":
                CmBasicContent basic = new CmBasicContent();
                XmlElement[] basicNodes = Nodes(inItem, "Basic", inCount);
                CmBasicItem[] basicItems = new CmBasicItem[basicNodes.Length];
                for (int i = 0; i < basicItems.Length; i++)
                {
                    basicItems[i] = BasicItem(basicNodes[i]);
                }
                basic.pBasicList = basicItems;
                // pNumItems counts the items actually read, which can be fewer than inCount.
                basic.pNumItems = basic.pBasicList.Length;
                return basic;
            case "MCContentOneToOne":
                CmMCOneToOne pairs = new CmMCOneToOne();
                XmlElement[] pairNodes = Nodes(inItem, "Pair", inCount);
                CmPair[] pairItems = new CmPair[pairNodes.Length];
                for (int i = 0; i < pairItems.Length; i++)
                {
                    pairItems[i] = Pair(pairNodes[i]);
                }
                pairs.pPairList = pairItems;
                return pairs;
            case "MCContentMany":
                CmMCManyToMany groups = new CmMCManyToMany();
                XmlElement[] groupNodes = Nodes(inItem, "Group", inCount);
                CmQuestionItem[] groupItems = new CmQuestionItem[groupNodes.Length];
                for (int i = 0; i < groupItems.Length; i++)
                {
                    groupItems[i] = Group(groupNodes[i], inSelection);
                }
                groups.pGroupList = groupItems;
                return groups;
            case "SeqContent":
                CmSeqContent sequences = new CmSeqContent();
                XmlElement[] sequenceNodes = Nodes(inItem, "Sequence", inCount);
                CmSequence[] sequenceItems = new CmSequence[sequenceNodes.Length];
                for (int i = 0; i < sequenceItems.Length; i++)
                {
                    sequenceItems[i] = Sequence(sequenceNodes[i], (int)inSelection["MaxSeqLength"]);
                }
                sequences.pSeqList = sequenceItems;
                return sequences;
        }
        UtDebug.LogError("Unknown content type " + inContentType);
        return null;
    }

    /// <summary>
    /// Takes the first inCount matching children in document order: with five Pair elements, an
    /// inCount of 3 returns the first three, and an inCount of 8 returns all five.
    /// </summary>
    private static XmlElement[] Nodes(XmlElement inItem, string inName, int inCount)
    {
        XmlNodeList nodes = inItem.SelectNodes(inName);
        XmlElement[] picked = new XmlElement[Math.Min(inCount, nodes.Count)];
        for (int i = 0; i < picked.Length; i++)
        {
            picked[i] = (XmlElement)nodes[i];
        }
        return picked;
    }

    private CmBasicItem BasicItem(XmlElement inNode)
    {
        CmBasicItem item = new CmBasicItem();
        item.pPrompt = Prompt(inNode);
        item.pRK = new CmRK(inNode.GetAttribute("rk"));
        item.pParamList = new CmBasicDictionary();
        // Every child element becomes a parameter, and any tag other than Int or String is read as
        // an answer.
        foreach (XmlElement param in inNode.SelectNodes("*"))
        {
            string value = param.GetAttribute("value");
            if (param.Name == "Int")
            {
                // An Int element without a valid value attribute makes int.Parse throw.
                item.pParamList[param.GetAttribute("name")] = int.Parse(value, CultureInfo.InvariantCulture);
            }
            else if (param.Name == "String")
            {
                item.pParamList[param.GetAttribute("name")] = value;
            }
            else
            {
                item.pParamList[param.GetAttribute("name")] = Answer(param);
            }
        }
        return item;
    }

    private CmPair Pair(XmlElement inNode)
    {
        CmPair pair = new CmPair();
        pair.pPrompt = Prompt(inNode);
        pair.pMatchContent = Area<CmPairItem>((XmlElement)inNode.SelectSingleNode("Match"));
        pair.pAnswer = Area<CmPairItem>((XmlElement)inNode.SelectSingleNode("Answer"));
        // Both items get the Pair's id, so the match and its answer share one pPairID.
        pair.pMatchContent.pPairID = pair.pAnswer.pPairID = int.Parse(inNode.GetAttribute("id"), CultureInfo.InvariantCulture);
        return pair;
    }

    private CmQuestionItem Group(XmlElement inNode, Dictionary<string, object> inSelection)
    {
        CmQuestionItem group = new CmQuestionItem();
        group.pPrompt = Prompt(inNode);
        // Without UseDisplay, the group's pDisplayArea stays null.
        if ((bool)inSelection["UseDisplay"])
        {
            group.pDisplayArea = Area<CmDisplayArea>((XmlElement)inNode.SelectSingleNode("Display"));
        }
        int numCorrect = (int)inSelection["NumCorrect"];
        int numDistract = (int)inSelection["NumDistract"];
        group.pAnswerList = new List<CmAnswerItem>();
        foreach (XmlElement answerNode in inNode.SelectNodes("Answer"))
        {
            CmAnswerItem answer = Answer(answerNode);
            // Each counter is checked before it is decremented, so answers are kept in document
            // order until each kind's quota is spent. With NumCorrect 1 and NumDistract 2, the
            // answers C, D, C, D, D keep the first C and the first two Ds.
            if (answer.pbCorrect ? numCorrect-- > 0 : numDistract-- > 0)
            {
                group.pAnswerList.Add(answer);
            }
        }
        return group;
    }

    private CmSequence Sequence(XmlElement inNode, int inMaxLength)
    {
        CmSequence sequence = new CmSequence();
        sequence.pPrompt = Prompt(inNode);
        sequence.pSeq = new List<CmSeqItem>();
        foreach (XmlElement slot in inNode.SelectNodes("Slot"))
        {
            // Slots beyond inMaxLength are skipped, so a MaxSeqLength of 4 keeps the first four
            // Slot elements.
            if (sequence.pSeq.Count < inMaxLength)
            {
                CmSeqItem item = Area<CmSeqItem>(slot);
                // Enum.Parse is case-sensitive here and throws on any type outside DIST,
                // INFORMATION and SAMPLE, including a missing attribute.
                item.pDisplayType = (CmSeqItem.slotType)Enum.Parse(typeof(CmSeqItem.slotType), slot.GetAttribute("type"));
                sequence.pSeq.Add(item);
            }
        }
        return sequence;
    }

    private CmAnswerItem Answer(XmlElement inNode)
    {
        CmAnswerItem answer = Area<CmAnswerItem>(inNode);
        // Only the exact text 1 marks an answer correct; a missing attribute or any other value
        // makes it a distractor.
        answer.pbCorrect = inNode.GetAttribute("correct") == "1";
        return answer;
    }

    private T Area<T>(XmlElement inNode) where T : CmDisplayArea, new()
    {
        T area = new T();
        area.pText = List(inNode.GetAttribute("text"));
        area.pVo = Keyed(inNode.GetAttribute("vo"), mActors);
        area.pImage = new Dictionary<string, string>();
        // Only the first image name for each kept size is stored: image 85x85:ImgA;525x394:ImgB
        // with sizes {85x85} maps 85x85 to ImgA. A kept size with no name after its colon makes
        // Value[0] throw.
        foreach (KeyValuePair<string, CmStringList> image in Keyed(inNode.GetAttribute("image"), mImageSizes))
        {
            area.pImage[image.Key] = image.Value[0];
        }
        area.pRK = new CmRK(inNode.GetAttribute("rk"));
        return area;
    }

    private CmPrompt Prompt(XmlElement inNode)
    {
        CmPrompt prompt = new CmPrompt();
        prompt.pAudio = Keyed(inNode.GetAttribute("prompt"), mActors);
        return prompt;
    }

    // "Host:A|B;Other:C" keeps the lists of the keys asked for.
    private static Dictionary<string, CmStringList> Keyed(string inText, string[] inKeys)
    {
        Dictionary<string, CmStringList> lists = new Dictionary<string, CmStringList>();
        foreach (string entry in inText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            // A kept entry must contain a colon, and any text after a second colon is dropped.
            // With keys {Host}, Host:A|B;Other:C yields Host mapped to [A, B].
            string[] keyAndList = entry.Split(':');
            if (Array.IndexOf(inKeys, keyAndList[0]) >= 0)
            {
                lists[keyAndList[0]] = List(keyAndList[1]);
            }
        }
        return lists;
    }

    private static CmStringList List(string inText)
    {
        CmStringList list = new CmStringList();
        // Empty pieces are dropped, so a missing attribute gives an empty list and A||B gives [A,
        // B].
        list.AddRange(inText.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
        return list;
    }
}
