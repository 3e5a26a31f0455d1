using UnityEngine;

// The picture hidden behind the memory match board: one of _Images, shown by the saved index, with its rhyme.
public class CnRevealImage : MonoBehaviour
{
    public Texture[] _Images;
    public AudioClip[] _Rhymes;

    private int mIndex;

    public void SetRevealImage(int inIndex)
    {
        mIndex = inIndex % _Images.Length;
        renderer.material.mainTexture = _Images[mIndex];
    }

    public AudioClip GetRhyme()
    {
        return _Rhymes[mIndex];
    }

    public int GetNextIndex()
    {
        return (mIndex + 1) % _Images.Length;
    }
}
