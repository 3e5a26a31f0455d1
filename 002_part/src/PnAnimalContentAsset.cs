using UnityEngine;

// A card an animal holds up: its picture and its voice.
public class PnAnimalContentAsset
{
    public Texture pTexture { get; private set; }
    public AudioClip pVO { get; private set; }

    public PnAnimalContentAsset(Texture inTexture, AudioClip inVO)
    {
        pTexture = inTexture;
        pVO = inVO;
    }
}
