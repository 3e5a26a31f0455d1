using UnityEngine;

// Pixel work on a texture. A blit writes each source pixel's colour where the colour op is One and its alpha where
// the alpha op is One, keeping the destination's where it is Zero. Text is drawn by a camera into the texture: the
// stand-in renderer keeps the text on the texture.
public class GrBitmap
{
    public Texture2D _Texture;

    private BlendOp mColorOp = BlendOp.One;
    private BlendOp mAlphaOp = BlendOp.One;
    private Transform mTextCamera;
    private Transform mTextObject;

    // With inFill the bitmap starts filled with inColor.
    public GrBitmap(Texture2D inTexture, bool inFill, Color inColor)
    {
        _Texture = inTexture;
        if (inFill)
        {
            Color[] pixels = _Texture.GetPixels();
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = inColor;
            }
            _Texture.SetPixels(pixels);
        }
    }

    public void SetBlendMode(BlendOp inColorOp, BlendOp inAlphaOp, RepeatMode inRepeat)
    {
        mColorOp = inColorOp;
        mAlphaOp = inAlphaOp;
    }

    public void BlitTo(GrBitmap inDest, int inX, int inY)
    {
        BlitTo(inDest, new Rect(0, 0, _Texture.width, _Texture.height), new Rect(inX, inY, _Texture.width, _Texture.height));
    }

    // Rows count from the bottom, as in a texture; pixels outside the source are not written.
    public void BlitTo(GrBitmap inDest, Rect inSource, Rect inDestRect)
    {
        for (int y = 0; y < (int)inDestRect.height; y++)
        {
            for (int x = 0; x < (int)inDestRect.width; x++)
            {
                int sx = (int)inSource.x + (int)(x * inSource.width / inDestRect.width);
                int sy = (int)inSource.y + (int)(y * inSource.height / inDestRect.height);
                if (sx < 0 || sy < 0 || sx >= _Texture.width || sy >= _Texture.height)
                {
                    continue;
                }
                Color src = _Texture.GetPixel(sx, sy);
                int dx = (int)inDestRect.x + x;
                int dy = (int)inDestRect.y + y;
                Color dst = inDest._Texture.GetPixel(dx, dy);
                Color result = mColorOp == BlendOp.One ? src : dst;
                result.a = mAlphaOp == BlendOp.One ? src.a : dst.a;
                inDest._Texture.SetPixel(dx, dy, result);
            }
        }
    }

    public void Apply()
    {
        _Texture.Apply();
    }

    public void InitializeTextRenderer(Transform inCamera, Transform inTextObject)
    {
        mTextCamera = inCamera;
        mTextObject = inTextObject;
    }

    // The text object shows the text and the camera draws it into the texture (over what it held, with inAdd).
    public void RenderText(string inText, bool inAdd)
    {
        mTextObject.guiText.text = inText;
        _Texture.text = inAdd && _Texture.text != null ? _Texture.text + inText : inText;
    }

    public void ReleaseTextRenderer()
    {
        mTextCamera = null;
        mTextObject = null;
    }
}
