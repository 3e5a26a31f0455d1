/*
 * Textured sign that shows the gold-star count for the module named in _ModuleName. Start builds a
 * 64x64 yellow number bitmap and puts it on the object's texture slot 0. Update draws the stored
 * count once SceneData is ready, and AddStar redraws the count returned by SceneData.AddGoldStar.
 */
using UnityEngine;

public class StarSign : MonoBehaviour {

    public string _TextObjName = "StarTextGUIText";
    public Transform _TextObj;
    public Transform _TextCamera;
    public string _ModuleName = string.Empty;

    /// <summary>
    /// Set by the first WriteNumber call so that Update stops polling SceneData after the first
    /// draw.
    /// </summary>
    private bool mNumberSet = false;

    private GrBitmap mNumberBMP = null;

    public int GetNumberStars() {
        return SceneData.GetGoldStars(_ModuleName);
    }

    public void AddStar() {
        WriteNumber(SceneData.AddGoldStar(_ModuleName));
    }

    // Use this for initialization
	void Start () {
        _TextCamera = transform.Find("TextCamera");
        
        if (_TextObj == null) {
            _TextObj = GameObject.Find(_TextObjName).transform;
        }

        Texture2D texture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
        texture.name = "numberTexture";

        mNumberBMP = new GrBitmap(texture, true, Color.yellow);

        UtUtilities.SetObjectTexture(gameObject, 0, mNumberBMP._Texture);
	}

    public void WriteNumber(int num) {

        // Does nothing until Start has created the bitmap. Each write sets up the text renderer,
        // draws the number, and releases the renderer again.
        if (mNumberBMP != null) {
            mNumberSet = true;

            mNumberBMP.InitializeTextRenderer(_TextCamera, _TextObj);

            mNumberBMP.RenderText(num.ToString(), false);

            mNumberBMP.ReleaseTextRenderer();
        }
    }
	
	// Update is called once per frame
	void Update () {

        if (!mNumberSet && SceneData.pIsReady) {
            WriteNumber(GetNumberStars());
        }

	}
}
