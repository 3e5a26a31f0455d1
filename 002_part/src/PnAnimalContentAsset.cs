using UnityEngine;

// A card an animal holds up: its picture and its voice.
public class PnAnimalContentAsset
{
    private Texture mTexture;
    private AudioClip mVO;

    public Texture pTexture
    {
        get { return mTexture; }
        private set { mTexture = value; }
    }
    public AudioClip pVO
    {
        get { return mVO; }
        private set { mVO = value; }
    }

    public PnAnimalContentAsset(Texture inTexture, AudioClip inVO)
    {
        pTexture = inTexture;
        pVO = inVO;
    }
}
