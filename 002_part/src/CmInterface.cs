using System.Collections.Generic;
using System.Xml;
using UnityEngine;

// The content manager of a lesson: reads its content list (RS_CONTENT/ + CmLessonData.pContentFile, list
// pContentTableName), hands out its items in a random order, tallies a round's results and judges mastery.
public class CmInterface
{
    private GameObject mTarget;
    private string mReadyMessage;
    private List<XmlElement> mItems = new List<XmlElement>();
    private List<XmlElement> mUnused = new List<XmlElement>();
    private XmlElement mItem;
    private int mNumCorrect;
    private int mNumAnswered;
    private bool mExposed;

    public void InitCM(GameObject inTarget, string inMessage)
    {
        mTarget = inTarget;
        mReadyMessage = inMessage;
        RsResourceManager.Load("RS_CONTENT/" + CmLessonData.pContentFile, ContentListLoaded);
    }

    private void ContentListLoaded(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
    {
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            mItems = CmContentXMLReader.ReadList((string)inFile, CmLessonData.pContentTableName);
            mTarget.SendMessage(mReadyMessage);
        }
    }

    public int GetMinQuestionsPerRound()
    {
        return CmLessonData.pMinQuestionsPerRound;
    }

    public void BeginRound()
    {
        mNumCorrect = 0;
        mNumAnswered = 0;
        mExposed = false;
    }

    // Takes the next item: a random one of those not used since the list was last gone through.
    public void LoadContentFile(string inMessage)
    {
        if (mUnused.Count == 0)
        {
            mUnused.AddRange(mItems);
        }
        mItem = mUnused[Random.Range(0, mUnused.Count)];
        mUnused.Remove(mItem);
        mTarget.SendMessage(inMessage);
    }

    // inRandomOrder goes unused: the items already come in a random order.
    public T GetContent<T>(int inCount, bool inRandomOrder, string inContentType, string[] inActors, string[] inImageSizes, Dictionary<string, object> inSelection = null) where T : CmContentBase
    {
        return (T)new CmContentXMLReader(inActors, inImageSizes).Read(mItem, inContentType, inCount, inSelection);
    }

    public void SetResultSuccess(CmRK inRK)
    {
        mNumCorrect++;
        mNumAnswered++;
        UtDebug.Log("CM success " + inRK.pKey);
    }

    public void SetResultFailure(CmRK inRK)
    {
        mNumAnswered++;
        UtDebug.Log("CM failure " + inRK.pKey);
    }

    public void SetResultExposed(CmRK inRK)
    {
        mExposed = true;
        UtDebug.Log("CM exposed " + inRK.pKey);
    }

    // Mastered: an exposure lesson, an exposure recorded, or enough correct answers of those recorded.
    public bool EndRound(bool inForce)
    {
        CmLessonData.pCurMastered = CmLessonData.pIsExposure || mExposed
            || (mNumAnswered > 0 && 100.0 * mNumCorrect / mNumAnswered >= CmLessonData.pTargetMasteryPercentage);
        UtDebug.Log("CM round ends: " + mNumCorrect + " of " + mNumAnswered + " correct, mastered " + CmLessonData.pCurMastered);
        return CmLessonData.pCurMastered;
    }
}
