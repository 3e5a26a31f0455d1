/*
 * Holds a bug's color, shape and desired count, set once in the constructor and read back only
 * through the getters.
 */
using UnityEngine;

public class BuBugTypeDescription
{
	private int mColor;
	private int mShape;
	private int mNumDesired;

	/// <summary>
	/// Stores the arguments unchanged, with no range or sign checks.
	/// </summary>
	public BuBugTypeDescription(int bugColor, int bugShape, int num)
	{
		mColor = bugColor;
		mShape = bugShape;
		mNumDesired = num;
    }

    public int GetColor()
    {
        return mColor;
    }

    public int GetShape()
    {
        return mShape;
    }

    public int GetNumDesired()
    {
        return mNumDesired;
    }
}
