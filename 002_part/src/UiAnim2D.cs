// An item with animations by index, each of the length the level set-up gives it; when one ends, the owner hears
// OnAnimEnd.
[System.Serializable]
public class UiAnim2D : UiItem
{
    public float[] _AnimLengths = new float[0];

    private int mAnim = -1;
    private int mLoops;
    private float mRate;
    private float mTime;

    public UiAnim2D()
    {
    }

    public UiAnim2D(UiItemInfo inInfo) : base(inInfo)
    {
    }

    public int pPlayingAnim { get { return mAnim; } }

    public void Play(int inAnim)
    {
        Play(inAnim, 1, 1.0f);
    }

    // inLoops of -1 (or very many) loop until stopped.
    public void Play(int inAnim, int inLoops, float inRate)
    {
        mAnim = inAnim;
        mLoops = inLoops;
        mRate = inRate;
        mTime = 0.0f;
    }

    public void Stop()
    {
        mAnim = -1;
    }

    public override void UpdateItem(float inDeltaTime)
    {
        base.UpdateItem(inDeltaTime);
        if (mAnim < 0)
        {
            return;
        }
        mTime += inDeltaTime * mRate;
        if (mTime >= _AnimLengths[mAnim])
        {
            mTime = 0.0f;
            if (mLoops > 0 && --mLoops == 0)
            {
                int anim = mAnim;
                mAnim = -1;
                mInterface.OnAnimEnd(this, anim);
            }
        }
    }
}
