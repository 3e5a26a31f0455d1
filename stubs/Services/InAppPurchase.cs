// Stand-in for in-app billing: the packs bought. None is bought; only a test's own call may add one.
using System.Collections.Generic;

public class InAppPurchase
{
    private static InAppPurchase mInstance = null;
    private List<int> mPackIDs = new List<int>();

    public static InAppPurchase pInstance
    {
        get
        {
            if (mInstance == null)
                mInstance = new InAppPurchase();
            return mInstance;
        }
    }

    public int GetNumberOfPack()
    {
        return mPackIDs.Count;
    }

    public int GetPurchasedPackId(int inIndex)
    {
        return mPackIDs[inIndex];
    }

    public void AddPurchasedPack(int inPackID)
    {
        mPackIDs.Add(inPackID);
    }
}
