/*
 * Static calls for setup, interstitial and more-apps loading; every body is empty, so calls do
 * nothing.
 */
using UnityEngine;

public class ChartBoostWrapper
{
    static public void Init(string appId, string appSignature)
	{
	}
	static public void LoadInterstitial(string location)
	{
	}
	static public void LoadMoreApps()
	{
	}
}
