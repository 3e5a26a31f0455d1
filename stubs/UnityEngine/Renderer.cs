// Stand-in for UnityEngine.Renderer and its kinds: materials (shared until .material/.materials is read, as in
// Unity), a box that gives the bounds, and enabled. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[] { new Material("Default") };
        // The renderer's box in its object's space (a mesh's bounds).
        public Vector3 localSize = Vector3.one;
        private bool mOwnMaterials;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] materials
        {
            get
            {
                if (!mOwnMaterials)
                {
                    mOwnMaterials = true;
                    for (int i = 0; i < sharedMaterials.Length; i++)
                        sharedMaterials[i] = sharedMaterials[i] == null ? null : new Material(sharedMaterials[i]);
                }
                return sharedMaterials;
            }
            set
            {
                sharedMaterials = value;
                mOwnMaterials = true;
            }
        }

        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                materials = (Material[])sharedMaterials.Clone();
                materials[0] = value;
            }
        }

        public Bounds bounds { get { return Bounds.Around(transform, Vector3.zero, localSize); } }

        internal override void AfterCopy()
        {
            sharedMaterials = (Material[])sharedMaterials.Clone();
            mOwnMaterials = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself in this stub, unlike Unity, where the first read of mesh
        /// gives this filter its own copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        public Mesh()
        {
        }

        public Mesh(string inName)
        {
            name = inName;
        }
    }

    // Textures and colours by property name ("_MainTex", "_Color").
    public class Material : Object
    {
        private System.Collections.Generic.Dictionary<string, Texture> mTextures = new System.Collections.Generic.Dictionary<string, Texture>();
        private System.Collections.Generic.Dictionary<string, Color> mColors = new System.Collections.Generic.Dictionary<string, Color>();

        public Material(string inName)
        {
            name = inName;
        }

        public Material(Material inSource)
        {
            name = inSource.name;
            mTextures = new System.Collections.Generic.Dictionary<string, Texture>(inSource.mTextures);
            mColors = new System.Collections.Generic.Dictionary<string, Color>(inSource.mColors);
        }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture GetTexture(string inProperty)
        {
            Texture t;
            return mTextures.TryGetValue(inProperty, out t) ? t : null;
        }

        public void SetTexture(string inProperty, Texture inTexture)
        {
            mTextures[inProperty] = inTexture;
        }

        public Color GetColor(string inProperty)
        {
            Color c;
            return mColors.TryGetValue(inProperty, out c) ? c : Color.white;
        }

        public void SetColor(string inProperty, Color inColor)
        {
            mColors[inProperty] = inColor;
        }

    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8,
        ARGB4444,
        RGB24,
        RGBA32,
        ARGB32
    }

    // Pixels kept as colours, row by row from the bottom; a blank placeholder is white and opaque.
    public class Texture2D : Texture
    {
        private Color[] mPixels;
        private int mWidth;
        private int mHeight;

        // The text the stand-in renderer keeps on a texture that a camera drew text into.
        public string text;

        public Texture2D(int inWidth, int inHeight) : this(inWidth, inHeight, TextureFormat.ARGB32, false)
        {
        }

        public Texture2D(int inWidth, int inHeight, TextureFormat inFormat, bool inMipmap)
        {
            mWidth = inWidth;
            mHeight = inHeight;
            mPixels = new Color[inWidth * inHeight];
            for (int i = 0; i < mPixels.Length; i++)
                mPixels[i] = Color.white;
        }

        // A blank placeholder named as the code expects.
        public static Texture2D Blank(string inName, int inWidth, int inHeight)
        {
            Texture2D t = new Texture2D(inWidth, inHeight);
            t.name = inName;
            return t;
        }

        public override int width { get { return mWidth; } set { } }
        public override int height { get { return mHeight; } set { } }

        public Color GetPixel(int inX, int inY)
        {
            // Outside the texture this stub gives a clear colour, unlike Unity, which clamps or
            // repeats the coordinates according to the texture's wrap mode.
            if (inX < 0 || inY < 0 || inX >= mWidth || inY >= mHeight)
                return Color.clear;
            return mPixels[inY * mWidth + inX];
        }

        public void SetPixel(int inX, int inY, Color inColor)
        {
            if (inX >= 0 && inY >= 0 && inX < mWidth && inY < mHeight)
                mPixels[inY * mWidth + inX] = inColor;
        }

        public Color[] GetPixels()
        {
            return (Color[])mPixels.Clone();
        }

        public void SetPixels(Color[] inColors)
        {
            System.Array.Copy(inColors, mPixels, mPixels.Length);
        }

        /// <summary>
        /// Empty here; in Unity, Apply uploads pixel changes to the graphics card, while here
        /// GetPixel reads straight from the array that SetPixel writes.
        /// </summary>
        public void Apply()
        {
        }

        // Reads a PNG or JPG file's bytes (through Magick.NET) into the texture: its size and pixels.
        public bool LoadImage(byte[] inData)
        {
            ImageMagick.MagickImage image;
            try
            {
                image = new ImageMagick.MagickImage(inData);
            }
            catch (ImageMagick.MagickException)
            {
                return false;
            }
            mWidth = (int)image.Width;
            mHeight = (int)image.Height;
            byte[] rgba = image.GetPixels().ToByteArray(ImageMagick.PixelMapping.RGBA);
            mPixels = new Color[mWidth * mHeight];
            for (int i = 0; i < mPixels.Length; i++)
            {
                int from = ((mHeight - 1 - i / mWidth) * mWidth + i % mWidth) * 4;
                mPixels[i] = new Color(rgba[from] / 255f, rgba[from + 1] / 255f, rgba[from + 2] / 255f, rgba[from + 3] / 255f);
            }
            return true;
        }

        internal override Object CloneAsset()
        {
            Texture2D t = (Texture2D)MemberwiseClone();
            t.mPixels = (Color[])mPixels.Clone();
            return t;
        }
    }
}
