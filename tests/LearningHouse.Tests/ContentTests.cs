// The content manager: a lesson's content list read from RS_CONTENT, its items handed out and built, rounds judged.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ContentTests : EngineTest
{
    /// <summary>
    /// Records the name of each message the content manager sends, in order. Ready is protected and
    /// ItemReady is private, and the asserts in Load still hear both.
    /// </summary>
    private class Receiver : MonoBehaviour
    {
        public List<string> mHeard = new List<string>();

        protected void Ready() { mHeard.Add("Ready"); }
        private void ItemReady() { mHeard.Add("ItemReady"); }
    }

    /// <summary>
    /// The one actor name. Built items key their voice audio by it, as in pAudio["Host"].
    /// </summary>
    private static readonly string[] Actors = { "Host" };
    /// <summary>
    /// The one image size asked for. Built answers key their pictures by it, as in pImage["85x85"].
    /// </summary>
    private static readonly string[] Small = { "85x85" };

    // As a game does: InitCM, then (in its ready message) the first item.
    private static CmInterface Load(string inList, out Receiver outReceiver)
    {
        // Static lesson data naming the content file and the list inside it. Each call of Load
        // overwrites both before InitCM runs.
        CmLessonData.pContentFile = "TestContent.xml";
        CmLessonData.pContentTableName = inList;
        Receiver receiver = outReceiver = new GameObject("Game").AddComponent<Receiver>();
        CmInterface cm = new CmInterface();
        cm.InitCM(receiver.gameObject, "Ready");
        // The ready message is not sent during InitCM. It arrives on a later frame, so frames are
        // stepped until exactly one message has been heard.
        Assert.Empty(receiver.mHeard);
        Assert.True(RunUntil(() => receiver.mHeard.Count == 1));
        // Asked after the ready message, LoadContentFile sends ItemReady before it returns, so the
        // next assert needs no frames stepped.
        cm.LoadContentFile("ItemReady");
        Assert.Equal(new[] { "Ready", "ItemReady" }, receiver.mHeard);
        return cm;
    }

    private static CmInterface Load(string inList)
    {
        Receiver receiver;
        return Load(inList, out receiver);
    }

    [Fact]
    public void EachContentTypeIsBuiltFromTheContentFile()
    {
        // The first argument of GetContent is the item count: asking for 2 below gives pPairList
        // two entries.
        CmBasicItem basic = Load("Basic").GetContent<CmBasicContent>(1, false, "BasicContent", Actors, new[] { "525x394" }).pBasicList[0];
        Assert.Equal("Dt1", basic.pRK.pKey);
        Assert.Equal("DtPrompt", basic.pPrompt.pAudio["Host"][0]);
        // pParamList holds typed values: a string here, an int next, and for ImageName a built
        // CmAnswerItem.
        Assert.Equal("Star", (string)basic.pParamList["CoordSet"]);
        Assert.Equal(2, (int)basic.pParamList["NumberSet"]);
        CmAnswerItem image = (CmAnswerItem)basic.pParamList["ImageName"];
        // The answer's pictures are keyed only by the sizes passed in, and its voice only by the
        // actors passed in.
        Assert.Equal(new[] { "525x394" }, image.pImage.Keys);
        Assert.Equal(new[] { "Host" }, image.pVo.Keys);
        Assert.Equal("ContentJgA", image.pImage["525x394"]);

        // In a one-to-one pair, the match content and the answer share a pPairID (4 in the first
        // pair).
        CmMCOneToOne pairs = Load("OneToOne").GetContent<CmMCOneToOne>(2, true, "MCContentOneToOne", Actors, Small, null);
        Assert.Equal(2, pairs.pPairList.Length);
        Assert.Equal("CnMatch", pairs.pPairList[0].pPrompt.pAudio["Host"][1]);
        Assert.Equal(4, pairs.pPairList[0].pMatchContent.pPairID);
        Assert.Equal(4, pairs.pPairList[0].pAnswer.pPairID);
        Assert.Equal("ImgI2", pairs.pPairList[0].pAnswer.pImage["85x85"]);
        Assert.Equal("Cn2", pairs.pPairList[1].pMatchContent.pRK.pKey);

        // With NumCorrect 1 and NumDistract 2, a group has three answers, and only the first is
        // correct.
        Dictionary<string, object> selection = new Dictionary<string, object> { { "UseDisplay", true }, { "NumCorrect", 1 }, { "NumDistract", 2 }, { "AllowDups", false } };
        CmQuestionItem group = Load("Many").GetContent<CmMCManyToMany>(1, true, "MCContentMany", Actors, Small, selection).pGroupList[0];
        Assert.Equal("PnFind", group.pPrompt.pAudio["Host"][0]);
        Assert.Equal("B", group.pDisplayArea.pText[0]);
        Assert.Equal("VoBee", group.pDisplayArea.pVo["Host"][1]);
        Assert.Equal(new[] { true, false, false }, group.pAnswerList.ConvertAll(a => a.pbCorrect));
        Assert.Equal("ImgC", group.pAnswerList[1].pImage["85x85"]);
        Assert.Equal("Pn1", group.pAnswerList[0].pRK.pKey);

        // MaxSeqLength 2 caps the sequence at two slots: an INFORMATION slot, then a DIST slot.
        Dictionary<string, object> maxLength = new Dictionary<string, object> { { "MaxSeqLength", 2 } };
        CmSequence sequence = Load("Seq").GetContent<CmSeqContent>(1, false, "SeqContent", Actors, new[] { "50x50" }, maxLength).pSeqList[0];
        Assert.Equal("SqPrompt", sequence.pPrompt.pAudio["Host"][0]);
        Assert.Equal(new[] { CmSeqItem.slotType.INFORMATION, CmSeqItem.slotType.DIST }, sequence.pSeq.ConvertAll(s => s.pDisplayType));
        Assert.Equal("B", sequence.pSeq[1].pText[0]);
        Assert.Equal("VoB", sequence.pSeq[1].pVo["Host"][0]);
    }

    [Fact]
    public void LoadContentFileMovesOnAndCoversTheListBeforeRepeating()
    {
        Receiver receiver;
        CmInterface cm = Load("Three", out receiver);
        List<string> keys = new List<string>();
        // Six items from a three-item list. Each half must hold keys 1, 2 and 3 once, in any
        // order, so each half is sorted before it is compared.
        for (int i = 0; i < 6; i++)
        {
            // Load already fetched the first item, so only later turns ask for the next one.
            if (i > 0)
                cm.LoadContentFile("ItemReady");
            keys.Add(cm.GetContent<CmBasicContent>(1, false, "BasicContent", Actors, Small).pBasicList[0].pRK.pKey);
        }
        // Six ItemReady messages: one from Load and one from each of the five later turns.
        Assert.Equal(6, receiver.mHeard.FindAll(m => m == "ItemReady").Count);
        List<string> first = keys.GetRange(0, 3), second = keys.GetRange(3, 3);
        first.Sort();
        second.Sort();
        Assert.Equal(new[] { "1", "2", "3" }, first);
        Assert.Equal(new[] { "1", "2", "3" }, second);
    }

    [Fact]
    public void EndRoundJudgesMasteryAndTellsTheLessonMenu()
    {
        // Rounds are judged without any content file loaded; results are recorded per CmRK.
        CmInterface cm = new CmInterface();
        CmRK rk = new CmRK("R");
        // A target of 50 percent: 1 of 2 gives 50 and passes, while 1 of 3 gives about 33 and
        // fails.
        CmLessonData.pTargetMasteryPercentage = 50;

        cm.BeginRound();
        cm.SetResultSuccess(rk);
        cm.SetResultFailure(rk);
        // The return of EndRound and pCurMastered agree in every round checked here.
        Assert.True(cm.EndRound(true));
        Assert.True(CmLessonData.pCurMastered);

        cm.BeginRound();
        cm.SetResultSuccess(rk);
        cm.SetResultFailure(rk);
        cm.SetResultFailure(rk);
        Assert.False(cm.EndRound(true));
        Assert.False(CmLessonData.pCurMastered);

        cm.BeginRound();
        // A round holding only an exposure result counts as mastered.
        cm.SetResultExposed(rk);
        Assert.True(cm.EndRound(true));

        cm.BeginRound();
        // A round with no results is not mastered, unless the lesson is flagged as an exposure
        // lesson.
        Assert.False(cm.EndRound(true));
        CmLessonData.pIsExposure = true;
        Assert.True(cm.EndRound(true));
        Assert.True(CmLessonData.pCurMastered);
    }
}
