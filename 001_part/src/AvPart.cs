/*
 * Models one avatar part as a list of Variations, each holding geometry plus its own Styles
 * (texture sets). Data comes from one of two sources. Table records store resource IDs as
 * "bundle/asset" under DATA_LOCATION; inventory items store them as "a/b/asset" and are read
 * through CoBundleLoader. Load on a Variation or Style queues bundle requests with
 * RsResourceManager and records pending IDs, and the callbacks move its State to READY once that
 * list drains. After that, the lazy getters pull icons, textures and prefabs from the loaded
 * bundles and cache them. StyleContainer fetches style list tables one bundle at a time and raises
 * STYLE_ADDED, which a Variation uses to load its default style. Geometry materials are shared
 * through the static mMaterialCache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[System.Serializable]
public partial class AvPart
{
    /// <summary>
    /// Kinds of change reported through EventHandler: STYLE_ADDED is raised by
    /// StyleContainer.AddStyle and VARIATION_ADDED by AvPart.AddVariation, each only when a new
    /// entry is appended, not for duplicates.
    /// </summary>
    public enum EventType
    {
        STYLE_ADDED,
        VARIATION_ADDED
    }

    /// <summary>
    /// inName is the name of the container that grew (the AvPart _Name or the container's pName),
    /// and inData is the new Style or Variation object.
    /// </summary>
    public delegate void EventHandler(EventType inType, string inName, object inData);
    
    public const string SHADER_PROP_EYES = "_MainTex2";
    public const string SHADER_PROP_MOUTH = "_MainTex3";
    public const string SHADER_PROP_SKIN = "_MultiLayerGlobal";
    public const string SHADER_PROP_PART = "_MainTex";

    /// <summary>
    /// Prefix joined to the first segment of a table-based resource ID to form the bundle path; for
    /// example "Hats/RedCap" requests bundle "RS_SHARED/Hats". Item-based IDs of the form "a/b/c"
    /// do not use this prefix.
    /// </summary>
    public const string DATA_LOCATION = "RS_SHARED/";

    /// <summary>
    /// Load lifecycle shared by Style and Variation. LOADING_PREP is held while Load queues
    /// requests, so a callback that arrives during queueing cannot mark READY early. The lazy
    /// getters return null unless the state is READY.
    /// </summary>
    public enum State
    {
        NOT_LOADED,
        LOADING_PREP,
        LOADING,
        READY
    }

    public bool _IsReady;
    public string _Name = string.Empty;
    public bool _MeshSwapEnabled;
    public string _PickAnimation = string.Empty;
    public AudioClip _PickSound;
    /// <summary>
    /// Grows by exactly one slot per new variation through Array.Resize and stays null until the
    /// first add. Names are unique because AddVariation checks FindVariation first.
    /// </summary>
    public Variation[] _Variations;

    private UtTable.Record mPartRecord;
    private CommonInventoryDataItem mPartItem;
    /// <summary>
    /// Invoked with VARIATION_ADDED after a new variation is appended; a Variation also subscribes
    /// its own StyleUpdateEventHandler to the delegate it inherits from StyleContainer.
    /// </summary>
    public EventHandler mEventDelegate;

    public UtTable.Record pPartRecord
    {
        get { return mPartRecord; }
        set
        {
            // get a copy of the passed in record so it doesn't randomly change when table reloads.
            mPartRecord = new UtTable.Record(value);
        }
    }
    public CommonInventoryDataItem pPartItem
    {
        get { return mPartItem; }
        set { mPartItem = value; }
    }
    
    /// <summary>
    /// Returns element inIndex of the "tfParent" array field of the part record. The result is an
    /// empty string when there is no record, the field is absent, the index is not below the array
    /// size, or the element is null. An error is logged on every call.
    /// </summary>
    public string xGetParentBone( int inIndex )
    {
        Debug.LogError("Bad Idea");
        
        string zRetStr = string.Empty;
            
        if (mPartRecord != null)
        {
            // GetFieldIndex returns -1 for a field the table does not define, which is why the
            // lookup is guarded.
            int zFieldIndex = mPartRecord.pTable.GetFieldIndex("tfParent");
            if (zFieldIndex != -1)
            {
                int zArraySize = mPartRecord.GetArraySize(zFieldIndex);
                    
                if (inIndex < zArraySize)
                {
                    zRetStr = mPartRecord.GetArrayElementValue<string>(zFieldIndex, inIndex);
                    if (zRetStr == null)
                    {
                        zRetStr = string.Empty;
                    }
                }
            }
        }

        return zRetStr;
    }


    /// <summary>
    /// Adds one variation per record; records whose tfIcon matches an existing variation are
    /// skipped by AddVariation.
    /// </summary>
    public void SetupVariations(UtTable inTable)
    {
        foreach (UtTable.Record rec in inTable)
        {
            AddVariation(rec);
        }
    }

    /// <summary>
    /// The tfIcon value is the variation's identity. If a variation with that name exists it is
    /// returned unchanged, without updating its record, unlock level or geometry, and no event
    /// fires.
    /// </summary>
    public Variation AddVariation(UtTable.Record inRecord)
    {
        string zName = (string) inRecord["tfIcon"];
        Variation zVariation = FindVariation(zName);
        if (zVariation == null)
        {
            zVariation = new Variation();
            zVariation._Name = zName;
            zVariation._UnlockLevel = (int) inRecord["tfUnlock"];
            zVariation.pVariationRecord = inRecord;

            // just make sure there are enough geo entries to fit on the style/variation.
            int zArrayIndex = inRecord.pTable.GetFieldIndex("tfGeo");
            int zArraySize = inRecord.GetArraySize(zArrayIndex);
            if (zArraySize > 0)
            {
                zVariation._Geometry = new Geometry[zArraySize];
                for (int i = 0; i < zVariation._Geometry.Length; i++)
                {
                    zVariation._Geometry[i] = new Geometry();
                    zVariation._Geometry[i]._Name = inRecord.GetArrayElementValue<string>(zArrayIndex, i);
                }
            }

            // Append by resizing: with 3 variations the array is resized to 4 and the new one
            // lands at index 3. Each add copies the whole array.
            int zNewSize = 1;

            if (_Variations != null)
            {
                zNewSize = _Variations.Length + 1;
            }

            Array.Resize(ref _Variations, zNewSize);
            _Variations[zNewSize - 1] = zVariation;

            if (mEventDelegate != null)
                mEventDelegate(EventType.VARIATION_ADDED, _Name, zVariation);
        }
        return zVariation;
    }
        
    /// <summary>
    /// Item-based counterpart, keyed by item.IconName. SetItemData receives this part's _Name as
    /// the type name, and the variation keeps a null record, which selects the item path in Load
    /// and the getters.
    /// </summary>
    public Variation AddVariation(CommonInventoryDataItem item)
    {
        string zName = item.IconName;
        Variation zVariation = FindVariation(zName);
        if (zVariation == null)
        {
            zVariation = new Variation();
            zVariation.SetItemData(item, _Name);

            int zNewSize = 1;

            if (_Variations != null)
            {
                zNewSize = _Variations.Length + 1;
            }

            Array.Resize(ref _Variations, zNewSize);
            _Variations[zNewSize - 1] = zVariation;

            if (mEventDelegate != null)
                mEventDelegate(EventType.VARIATION_ADDED, _Name, zVariation);
        }
        return zVariation;
    }

    /// <summary>
    /// An unknown name does nothing. Variation.Load acts only from NOT_LOADED, so repeat calls for
    /// an already loading or loaded variation do nothing further.
    /// </summary>
    public void LoadVariation(string inName)
    {
        Variation zVariation = FindVariation(inName);
        if (zVariation != null)
        {
            zVariation.Load();
        }
    }

    public int VariationCount()
    {
        if (_Variations != null)
        {
            return _Variations.Length;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Linear search that returns the first entry whose _Name equals inName by ordinal string
    /// equality, skipping null slots; returns null when the array is null or nothing matches.
    /// </summary>
    public Variation FindVariation(string inName)
    {
        if (_Variations != null)
        {
            foreach (Variation zVariation in _Variations)
            {
                if (zVariation != null && zVariation._Name == inName)
                    return zVariation;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false when mesh swapping is off, the name is unknown, pGeometry yields null (which
    /// includes a variation that is not READY yet), or the index is past the end. Reading pGeometry
    /// here is what loads any missing prefabs.
    /// </summary>
    public bool SwapMesh(Transform inPartInstance, string inVariationName, int inGeoIndex)
    {
        if (!_MeshSwapEnabled)
            return false;
        
        Variation zVariation = FindVariation(inVariationName);
        if (zVariation == null)
        {
            return false;
        }

        Geometry[] zGeoArray = zVariation.pGeometry;

        if (zGeoArray == null)
        {
            return false;
        }

        if (inGeoIndex >= zGeoArray.Length)
        {
            return false;
        }

        return SwapMesh(inPartInstance, zGeoArray[inGeoIndex]);
    }
    
    /// <summary>
    /// Puts the geometry's shared mesh and cached material array onto the first SkinnedMeshRenderer
    /// that GetComponentInChildren finds under the instance, which also searches the instance
    /// itself. Returns true once assigned.
    /// </summary>
    public bool SwapMesh(Transform inPartInstance, Geometry inGeometry)
    {
        if (!_MeshSwapEnabled)
            return false;
        
        if (inGeometry == null || inPartInstance == null)
        {
            return false;
        }

        SkinnedMeshRenderer zRenderer = (SkinnedMeshRenderer) inPartInstance.GetComponentInChildren(typeof(SkinnedMeshRenderer));
        
        zRenderer.sharedMesh = inGeometry.pMesh;
        zRenderer.materials = inGeometry.pMaterials;
        
        return true;
    }
    
    /// <summary>
    /// Static helpers that resolve "bundle/asset" IDs stored in record fields. The bundle is
    /// fetched from RsResourceManager under DATA_LOCATION by synchronous call, so it must already
    /// have been loaded, for example by a Load pass.
    /// </summary>
    public class AssetLoader
    {
        /// <summary>
        /// Reads one string field, for example "Hats/RedCap", then loads asset "RedCap" of type
        /// TYPE from bundle "RS_SHARED/Hats". Segments past the second are ignored. Returns null
        /// after logging when the field value is null, has fewer than two segments, the bundle is
        /// not available, or the asset is missing.
        /// </summary>
        public static TYPE Load<TYPE>(UtTable.Record inRecord, string inField) where TYPE : UnityEngine.Object
        {
            
            string zAtlasID = (string)inRecord[inField];
            if (zAtlasID == null)
            {
                Debug.Log("WARNING: UNABLE TO GET DATA FROM FIELD: " + inField);
                return null;
            }
            
            string[] zIDs = zAtlasID.Split('/');
            if (zIDs == null)
            {
                Debug.LogError("ERROR: MALFORMED RESOURCE ID: " + zAtlasID);
                return null;
            }

            // An ID with no slash, such as "RedCap", splits into a single segment and is rejected
            // here.
            if (zIDs.Length < 2)
            {
                Debug.LogError("ERROR: MALFORMED RESOURCE ID: " + zAtlasID);
                return null;
            }
            
            AssetBundle zBundle = (AssetBundle) RsResourceManager.Load(DATA_LOCATION + zIDs[0]);
            if (zBundle == null)
            {
                Debug.LogError("ERROR: ASSET BUNDLE NOT LOADED: " + zIDs[0]);
                return null;
            }
            
            // load by subtype and provide a warning if it fails.
            TYPE zRetVal = (TYPE) zBundle.Load(zIDs[1], typeof(TYPE));
            if (zRetVal == null)
            {
                Debug.LogError("ERROR: ASSET NOT LOADED: " + zIDs[1]);
                return null;
            }

            return zRetVal;
        }
        
        /// <summary>
        /// Loads one asset per element of an array field. "NULL" in any letter case, or an empty
        /// element, leaves that slot null; for example ["A/x","NULL","B/y"] gives [x, null, y]. A
        /// missing field or an empty array returns null. Any other failing element aborts and
        /// returns null for the whole array, discarding assets already loaded into it.
        /// </summary>
        public static TYPE[] LoadArray<TYPE>(UtTable.Record inRecord, string inField) where TYPE : UnityEngine.Object
        {
            // spit out a texture array for this record using a specific field.
            int zArrayIndex = inRecord.pTable.GetFieldIndex(inField);
            if (zArrayIndex == -1)
            {
                Debug.Log("WARNING: FIELD DOES NOT EXIST: " + inField);
                return null;
            }
            
            int zArraySize = inRecord.GetArraySize(zArrayIndex);
            if (zArraySize == 0)
            {
                Debug.Log("WARNING: FIELD DATA ARRAY HAS NO ELEMENTS: " + inField);
                return null;
            }
            
            TYPE[] zTexArray = new TYPE[zArraySize];
            
            for (int i = 0; i < zTexArray.Length; i++)
            {
                string zAtlasID = inRecord.GetArrayElementValue<string>(zArrayIndex, i);
                if (zAtlasID == null)
                {
                    Debug.LogError("ERROR: UNABLE TO GET DATA FROM ARRAY ELEMENT: " + i + ", " + inField);
                    return null;
                }
                
                // maybe a bit kludgey, but a null field means that we just skip the element
                if (zAtlasID.Equals("NULL", StringComparison.InvariantCultureIgnoreCase) || zAtlasID == string.Empty)
                {
                    Debug.Log("NOTE: NULL FIELD DATA FROM ARRAY ELEMENT: " + i + ", " + inField);
                    // A freshly allocated array of reference types starts with every slot null, so
                    // a skipped element needs no assignment.
                    UtDebug.Assert(zTexArray[i] == null, "DEFAULT TYPE IS NOT NULL!!!");
                    continue;
                }
                
                string[] zIDs = zAtlasID.Split('/');
                if (zIDs == null)
                {
                    Debug.LogError("ERROR: MALFORMED RESOURCE ID: " + zAtlasID);
                    return null;
                }

                if (zIDs.Length < 2)
                {
                    Debug.LogError("ERROR: MALFORMED RESOURCE ID: " + zAtlasID);
                    return null;
                }
                
                AssetBundle zBundle = (AssetBundle) RsResourceManager.Load(DATA_LOCATION + zIDs[0]);
                if (zBundle == null)
                {
                    Debug.LogError("ERROR: ASSET BUNDLE NOT LOADED: " + zIDs[0]);
                    return null;
                }
                
                // load by subtype and provide a warning if it fails.
                zTexArray[i] = (TYPE) zBundle.Load(zIDs[1], typeof(TYPE));
                if (zTexArray[i] == null)
                {
                    Debug.LogError("ERROR: ASSET NOT LOADED: " + zIDs[1]);
                    return null;
                }
            }
            
            return zTexArray;
        }
    }
    
    /// <summary>
    /// One texture set of a variation: icon, textures, presets and offsets. A non-null pStyleRecord
    /// selects the table path in every member; otherwise pStyleItem is used. Load queues the
    /// bundles, and the getters then load and cache assets in the public fields, returning null
    /// until the state is READY.
    /// </summary>
    public class Style
    {
        /// <summary>
        /// Slot indexes passed to AvatarData.SetStyleTexture: OPEN and CLOSED address the eyes and
        /// mouth slots, and PRIMARY addresses single-texture parts and skin.
        /// </summary>
        public const int OPEN_INDEX = 0;
        public const int CLOSED_INDEX = 1;

        public const int PRIMARY_INDEX = 0;

        /// <summary>
        /// Indexes into _Offsets: eyes at 0 and mouth at 1, as built by pxOffsets and written by
        /// SaveOffsetToAvatar.
        /// </summary>
        public const int EYES_OFFSET_INDEX = 0;
        public const int MOUTH_OFFSET_INDEX = 1;


        /// <summary>
        /// Slot layout of the five-element _Presets array built on the item path; the table path
        /// takes whatever order the tfPreset field lists.
        /// </summary>
        public const int PRESET_EYES_OPEN_INDEX = 0;
        public const int PRESET_EYES_CLOSED_INDEX = 1;
        public const int PRESET_MOUTH_OPEN_INDEX = 2;
        public const int PRESET_MOUTH_CLOSED_INDEX = 3;
        public const int PRESET_SKIN_INDEX = 4;

        public string _Name = string.Empty;
        public Texture _Icon;
        public Texture[] _Textures;
        public Texture[] _Presets;
        public Vector3[] _Offsets;

        /// <summary>
        /// Variations built from the sub items of a DB item. On the item path, Load starts loading
        /// each of them, but this style's own readiness does not wait for them.
        /// </summary>
        public Variation[] _SubPartVariations;


        /// <summary>
        /// IDs still awaited from RsResourceManager. The handler removes entries by matching their
        /// first segment against the callback URL.
        /// </summary>
        protected List<string> mPendingAssets = new List<string>();
        private UtTable.Record mxStyleRecord;
        private CommonInventoryDataItem mStyleItem;
        /// <summary>
        /// Defaults to 1. Item-based styles get 0 for locked items and 1 otherwise, and pLocked
        /// compares this with the current unlock level.
        /// </summary>
        public int _UnlockLevel = 1;
        public State _State = State.NOT_LOADED;

        /// <summary>
        /// Wraps a sub item in a new Variation typed by typeName and adds the same item to it as
        /// that variation's only style. AddStyle returns null and adds nothing when item.Texture is
        /// null. Entries are appended without any duplicate check.
        /// </summary>
        public void AddSubPartVariations(CommonInventoryDataItem item, string typeName)
        {
            Variation variation = new Variation();
            variation._Type = typeName;
            variation.SetItemData(item, typeName);
            variation.AddStyle(item);

            int zNewSize = 1;

            if (_SubPartVariations != null)
            {
                zNewSize = _SubPartVariations.Length + 1;
                Array.Resize(ref _SubPartVariations, zNewSize);
            }
            else
                _SubPartVariations = new Variation[1];

            _SubPartVariations[zNewSize - 1] = variation;
        }

        /// <summary>
        /// On the first read after READY, the table path loads tfIcon through AssetLoader. The item
        /// path splits IconName "a/b/c" and loads texture "c" from bundle "a/b". A failed load
        /// leaves _Icon null, so the next read tries again.
        /// </summary>
        public Texture pIcon
        {
            get
            {
                if (pState == State.READY)
                {
                    if (_Icon == null)
                    {
                        if (pStyleRecord != null)
                        {
                            _Icon = AssetLoader.Load<Texture>(pStyleRecord, "tfIcon");
                        }
                        else
                        {
                            string[] zIDS = pStyleItem.IconName.Split('/');
                            _Icon = CoBundleLoader.LoadTexture(CoBundleLoader.FindBundle(zIDS[0] + "/" + zIDS[1]), zIDS[2]);
                        }
                    }
                    return _Icon;
                }
                return null;
            }
        }

        /// <summary>
        /// The table path reads tfOffset as a Vector3 array when that field exists. The item path
        /// builds a two-slot array from the EyesOpen and MouthOpen texture offsets, with z set to
        /// 0, and a missing texture leaves its slot as the zero vector. When the item has neither
        /// texture, null is returned and nothing is cached, so the check repeats on each read.
        /// </summary>
        public Vector3[] pxOffsets
        {
            get
            {
                if (pState == State.READY)
                {
                    if (_Offsets == null)
                    {
                        if (pStyleRecord != null)
                        {
                            int zFieldIndex = pStyleRecord.pTable.GetFieldIndex("tfOffset");
                            if (zFieldIndex != -1)
                            {
                                _Offsets = pStyleRecord.GetArray<Vector3>(zFieldIndex);
                            }
                        }
                        else
                        {
                            CommonInventoryDataItemTexture eyeTexture = pStyleItem.FindTextureByTypeName("EyesOpen");
                            CommonInventoryDataItemTexture mouthTexture = pStyleItem.FindTextureByTypeName("MouthOpen");
                            if (eyeTexture != null || mouthTexture != null)
                            {
                                _Offsets = new Vector3[2];
                                if (eyeTexture != null)
                                {
                                    _Offsets[EYES_OFFSET_INDEX] = new Vector3(eyeTexture.OffsetX.Value, eyeTexture.OffsetY.Value, 0);
                                }
                                if (mouthTexture != null)
                                {
                                    _Offsets[MOUTH_OFFSET_INDEX] = new Vector3(mouthTexture.OffsetX.Value, mouthTexture.OffsetY.Value, 0);
                                }
                                return _Offsets;
                            }
                            return null;
                        }
                    }
                    return _Offsets;
                }
                return null;
            }
        }

        /// <summary>
        /// Looks up the item's texture name for typeName. Only a three-segment name "a/b/c" is
        /// loaded, from bundle "a/b" as texture "c", and the texture is given the name "c". Empty
        /// names and other segment counts return null.
        /// </summary>
        private Texture LoadDBTexture(string typeName)
        {
            string zTextureName = pStyleItem.GetTextureName(typeName);
            if (zTextureName.Length > 0)
            {
                string[] zTxtFields = zTextureName.Split('/');
                if (zTxtFields.Length == 3)
                {
                    Texture texture = CoBundleLoader.LoadTexture(CoBundleLoader.FindBundle(zTxtFields[0] + "/" + zTxtFields[1]), zTxtFields[2]);
                    texture.name=zTxtFields[2];
                    return texture;
                }
            }
            return null;
        }
        /// <summary>
        /// The table path loads the tfTexture array. The item path builds a one-slot array from the
        /// item's "Style" texture, and that slot can be null. Reading before READY logs an error
        /// and returns null. If the table load returns null, _Textures stays null and the load is
        /// retried on the next read.
        /// </summary>
        public Texture[] pTextures
        {
            get
            {
                if (pState == State.READY)
                {
                    if (_Textures == null)
                    {
                        if (pStyleRecord != null)
                        {
                            _Textures = AssetLoader.LoadArray<Texture>(pStyleRecord, "tfTexture");
                        }
                        else
                        {
                            _Textures = new Texture[1];
                            _Textures[0] = LoadDBTexture("Style");
                        }
                    }
                    return _Textures;
                }
                Debug.LogError("Style not ready =" + _Name);
                return null;
            }
        }

        /// <summary>
        /// The table path loads the tfPreset array. The item path fills the five PRESET_ slots from
        /// the EyesOpen, EyesClosed, MouthOpen, MouthClosed and Skin textures, leaving null where
        /// the item has no such texture.
        /// </summary>
        public Texture[] pPresets
        {
            get
            {
                if (pState == State.READY)
                {
                    if (_Presets == null)
                    {
                        if (pStyleRecord != null)
                        {
                            _Presets = AssetLoader.LoadArray<Texture>(pStyleRecord, "tfPreset");
                        }
                        else
                        {
                            _Presets = new Texture[5];
                            _Presets[PRESET_EYES_OPEN_INDEX] = LoadDBTexture("EyesOpen");
                            _Presets[PRESET_EYES_CLOSED_INDEX] = LoadDBTexture("EyesClosed");
                            _Presets[PRESET_MOUTH_OPEN_INDEX] = LoadDBTexture("MouthOpen");
                            _Presets[PRESET_MOUTH_CLOSED_INDEX] = LoadDBTexture("MouthClosed");
                            _Presets[PRESET_SKIN_INDEX] = LoadDBTexture("Skin");
                        }
                    }
                    return _Presets;
                }
                return null;
            }
        }

        /// <summary>
        /// Null is accepted and stored as null, and a null record is exactly what makes every other
        /// member use the item path.
        /// </summary>
        public UtTable.Record pStyleRecord
        {
            get { return mxStyleRecord; }
            set
            {
                // get a copy of the passed in record so it doesn't randomly change when table reloads.
                if (value == null)
                    mxStyleRecord = null;
                else
                    mxStyleRecord = new UtTable.Record(value);
            }
        }
        public CommonInventoryDataItem pStyleItem
        {
            get { return mStyleItem; }
            set { mStyleItem = value; }
        }
        public State pState
        {
            get { return _State; }
            set { _State = value; }
        }

        /// <summary>
        /// True when this style's level is below the current unlock level. For example, if
        /// GetUnlockLevel() returns 1, a locked item style (level 0) reports locked and an unlocked
        /// one (level 1) does not.
        /// </summary>
        public bool pLocked
        {
            get { return _UnlockLevel < AvPartAssets.GetUnlockLevel(); }
        }
        
        /// <summary>
        /// Runs only from NOT_LOADED. The state stays at LOADING_PREP while requests are queued, so
        /// the handler cannot set READY mid-queue. At the end the state becomes READY if nothing is
        /// pending (nothing queued, or every callback already arrived), otherwise LOADING, and a
        /// later callback sets READY.
        /// </summary>
        public void Load()
        {
            if (pState == State.NOT_LOADED)
            {
                pState = State.LOADING_PREP;
                
                if (pStyleRecord != null)
                {
                    // loads all the data files needed for this record  this will have been filled in from the csv.
                    string zRes = (string) pStyleRecord["tfIcon"];
                    string[] zIDS = zRes.Split('/');
            
                    // Table path: the pending entry is the full "bundle/asset" ID, and the request
                    // is for "RS_SHARED/" plus its first segment.
                    mPendingAssets.Add(zRes);
                    string zBundleID = DATA_LOCATION + zIDS[0];
                    RsResourceManager.Load(zBundleID, ResourceEventHandler);
            
                    // add any other tfTexture element to the list.
                    // go through the data fields
                    int zFieldIndex = pStyleRecord.pTable.GetFieldIndex("tfTexture");
                    int zArraySize = pStyleRecord.GetArraySize(zFieldIndex);
                    for (int i = 0; i < zArraySize; i++)
                    {
                        zRes = pStyleRecord.GetArrayElementValue<string>(zFieldIndex, i);
                        if (zRes.Equals("NULL", StringComparison.InvariantCultureIgnoreCase) == false && zRes != string.Empty)
                        {
                            zIDS = zRes.Split('/');
                            mPendingAssets.Add(zRes);
                            zBundleID = DATA_LOCATION + zIDS[0];
                            RsResourceManager.Load(zBundleID, ResourceEventHandler);
                        }
                    }

                    // tfPreset is optional, so a table without it only contributes the icon and
                    // texture bundles.
                    int zFieldIndex2 = pStyleRecord.pTable.GetFieldIndex("tfPreset");
                    if (zFieldIndex2 != -1)
                    {
                        int zArraySize2 = pStyleRecord.GetArraySize(zFieldIndex2);
                        for (int i = 0; i < zArraySize2; i++)
                        {
                            zRes = pStyleRecord.GetArrayElementValue<string>(zFieldIndex2, i);
                            if (zRes.Equals("NULL", StringComparison.InvariantCultureIgnoreCase) == false &&
                                zRes != string.Empty)
                            {
                                zIDS = zRes.Split('/');
                                mPendingAssets.Add(zRes);
                                zBundleID = DATA_LOCATION + zIDS[0];
                                RsResourceManager.Load(zBundleID, ResourceEventHandler);
                            }
                        }
                    }
                }
                else
                {
                    // Load the texture file.
                    string[] zIDS = pStyleItem.IconName.Split('/');
                    mPendingAssets.Add(zIDS[1] + "/" + zIDS[2]);
                    RsResourceManager.Load(zIDS[0] + "/" + zIDS[1], ResourceEventHandler);

                    if (pStyleItem.Part != null && pStyleItem.Part.IconName != null)
                    {
                        zIDS = pStyleItem.Part.IconName.Split('/');
                        mPendingAssets.Add(zIDS[1] + "/" + zIDS[2]);
                        RsResourceManager.Load(zIDS[0] + "/" + zIDS[1], ResourceEventHandler);
                    }

                    // Load the other Style's texture files.
                    foreach (CommonInventoryDataItemTexture item in pStyleItem.Texture)
                    {
                        if (item != null && item.TextureName.Length > 0)
                        {
                            zIDS = item.TextureName.Split('/');
                            if (zIDS.Length == 3)
                            {
                                mPendingAssets.Add(zIDS[1] + "/" + zIDS[2]);
                                RsResourceManager.Load(zIDS[0] + "/" + zIDS[1], ResourceEventHandler);
                            }
                        }
                    }

                    // load sub part variations if any
                    if (_SubPartVariations != null)
                    {
                        foreach (Variation variation in _SubPartVariations)
                        {
                            variation.Load();
                        }
                    }
                }

                // Covers both a style that queued nothing and one whose callbacks all arrived
                // while it was still in LOADING_PREP.
                if (mPendingAssets.Count == 0)
                {
                    pState = State.READY;
                }
                else
                {
                    pState = State.LOADING;
                }
            }
        }

        /// <summary>
        /// COMPLETE and ERROR both count as finished, so a failed download still lets the style
        /// reach READY, and the getters later log the missing asset. Progress events are ignored.
        /// The loop removes every pending entry whose first segment occurs anywhere in the URL.
        /// </summary>
        public void ResourceEventHandler(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inObject)
        {
            if (inEvent == RsResourceLoadEvent.COMPLETE || inEvent == RsResourceLoadEvent.ERROR)
            {
                // loop through the pending assets to see if the data file url matches any of them
                int i = 0;
                while (i < mPendingAssets.Count)
                {
                    string[] zIDS = mPendingAssets[i].Split('/');
                    if (inURL.Contains(zIDS[0]))
                    {
                        mPendingAssets.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }

                // While Load is still in LOADING_PREP it sets the final state itself, so the
                // handler leaves the state alone then.
                if (mPendingAssets.Count == 0 && pState != State.LOADING_PREP)
                {
                    pState = State.READY;
                }
            }
        }

        /// <summary>
        /// Writes the item's "Style" texture name, without its path, into AvatarData at the PRIMARY
        /// slot for partType. When the item has no such texture, the literal "NULL" is written
        /// instead. Reads only from pStyleItem.
        /// </summary>
        public void SaveStyleToAvatar(string partType)
        {
            string zTxtName = null;
        
            // only do update if data is correct
            zTxtName = pStyleItem.GetTextureNameNoPath("Style");
            if (zTxtName.Length > 0)
            {
                AvatarData.SetStyleTexture(partType, zTxtName, AvPart.Style.PRIMARY_INDEX);
            }
            else 
            {
                AvatarData.SetStyleTexture(partType, "NULL", AvPart.Style.PRIMARY_INDEX);
            }
        }


        /// <summary>
        /// Writes the eye offset to slot 0 and the mouth offset to slot 1 under the same partType,
        /// with z left at 0. The vector is reused, and the mouth values overwrite x and y. When a
        /// texture is missing, no call is made for its slot.
        /// </summary>
        public void SaveOffsetToAvatar(string partType)
        {
            CommonInventoryDataItemTexture eyeTexture = pStyleItem.FindTextureByTypeName("EyesOpen");
            CommonInventoryDataItemTexture mouthTexture = pStyleItem.FindTextureByTypeName("MouthOpen");
            Vector3 offsetValue = new Vector3(0, 0, 0);
            if (eyeTexture != null)
            {
                offsetValue.x = eyeTexture.OffsetX.Value;
                offsetValue.y = eyeTexture.OffsetY.Value;
                AvatarData.SetStyleOffset(partType, offsetValue, AvPart.Style.EYES_OFFSET_INDEX);
            }

            if (mouthTexture != null)
            {
                offsetValue.x = mouthTexture.OffsetX.Value;
                offsetValue.y = mouthTexture.OffsetY.Value;
                AvatarData.SetStyleOffset(partType, offsetValue, AvPart.Style.MOUTH_OFFSET_INDEX);
            }
        }

        /// <summary>
        /// Writes preset texture names into the shared "Eyes", "Mouth" and "Skin" entries rather
        /// than this style's part. Empty names make no call for that slot, unlike
        /// SaveStyleToAvatar, which writes "NULL".
        /// </summary>
        public void SavePresetToAvatar()
        {
            string zTxtName = null;

            zTxtName = pStyleItem.GetTextureNameNoPath("EyesOpen");
            if (zTxtName.Length > 0)
            {
                AvatarData.SetStyleTexture("Eyes", zTxtName, AvPart.Style.OPEN_INDEX);
            }
            
            zTxtName = pStyleItem.GetTextureNameNoPath("EyesClosed");
            if (zTxtName.Length > 0)
            {
                AvatarData.SetStyleTexture("Eyes", zTxtName, AvPart.Style.CLOSED_INDEX);
            }
            zTxtName = pStyleItem.GetTextureNameNoPath("MouthOpen");
            if (zTxtName.Length > 0)
            {
                AvatarData.SetStyleTexture("Mouth", zTxtName, AvPart.Style.OPEN_INDEX);
            }
            zTxtName = pStyleItem.GetTextureNameNoPath("MouthClosed");
            if (zTxtName.Length > 0)
            {
                AvatarData.SetStyleTexture("Mouth", zTxtName, AvPart.Style.CLOSED_INDEX);
            }
            zTxtName = pStyleItem.GetTextureNameNoPath("Skin");
            if (zTxtName.Length > 0)
            {
                AvatarData.SetStyleTexture("Skin", zTxtName, AvPart.Style.PRIMARY_INDEX);
            }
        }
    }

    /// <summary>
    /// Holds a list of Styles, filled either directly from tables and items, or by walking a style
    /// list record. Each list entry whose tfUnlock is at least the current level names a table as
    /// "bundle/asset/table". Those tables are downloaded strictly one at a time: only the head of
    /// mPendingStyleTables has a request in flight, and its handler removes the head and starts the
    /// next.
    /// </summary>
    [System.Serializable]
    public class StyleContainer
    {
        /// <summary>
        /// Queue of style table IDs waiting to be fetched; index 0 is the one currently being
        /// downloaded.
        /// </summary>
        protected List<string> mPendingStyleTables = new List<string>();
        public Style[] _Styles;
        private UtTable.Record mStyleListRec;
        /// <summary>
        /// Raised with STYLE_ADDED and pName for each new style. Variation subscribes to it to load
        /// its default style.
        /// </summary>
        public EventHandler mEventDelegate;
        
        public bool pHasPendingStyles
        {
            get { return mPendingStyleTables.Count > 0; }
        }

        /// <summary>
        /// The base container reports an empty name in events; SharedStyle and Variation return
        /// their own _Name.
        /// </summary>
        public virtual string pName
        {
            get { return string.Empty; }
        }
        /// <summary>
        /// Stored as given rather than copied. SetupNextListEntry uses this record as a cursor,
        /// advancing it with ++.
        /// </summary>
        public virtual UtTable.Record pStyleListRec
        {
            get { return mStyleListRec; }
            set
            {
                // we no longer watch the table change.. we only care about this once.
                mStyleListRec = value;
            }
        }
        
        /// <summary>
        /// Queues every qualifying table from the stored list record, but only when the record
        /// exists.
        /// </summary>
        public virtual void SetupStyles()
        {
            if (mStyleListRec != null && mStyleListRec.Exists())
            {
                SetupStylesFromListTable(mStyleListRec);
            }
        }

        /// <summary>
        /// Advances the cursor past entries below the current unlock level, queues the first
        /// qualifying table, and leaves the cursor just past it. For example, with entry levels
        /// [0,3,5] and level 3, the first call queues the 3 entry, the second queues the 5 entry,
        /// and the third returns false. A download starts only if the queue was empty; otherwise
        /// the running handler chain reaches the new entry.
        /// </summary>
        public bool SetupNextListEntry()
        {
            // iterate through until it goes out of range.  If there was something pending, return true, but return false when there isn't anything
            // set it up as if it were a limitless list.

            if (mStyleListRec != null)
            {
                string zListTable = string.Empty;

                // assume that pStyleListRec is pointing to the first table name to start with.
                while (mStyleListRec.Exists())
                {
                    int Unlock = (int) mStyleListRec["tfUnlock"];
                    if (Unlock >= AvPartAssets.GetUnlockLevel())
                    {
                        zListTable = (string) mStyleListRec["tfTable"];
                        mStyleListRec++;
                        break;
                    }

                    mStyleListRec++;
                }
                
                // An entry whose tfTable is empty still consumes the cursor position, but nothing
                // is queued and false is returned.
                if (zListTable != string.Empty)
                {
                    mPendingStyleTables.Add(zListTable);

                    if (mPendingStyleTables.Count == 1)
                    {
                        string[] zIDS = zListTable.Split('/');
                        string zBundleID = DATA_LOCATION + zIDS[0];
                        RsResourceManager.Load(zBundleID, StyleListTableEventHandler);
                    }
                    return true;
                } 
            }
            return false;
        }

        /// <summary>
        /// Adds one style per record; records whose tfIcon matches an existing style are skipped by
        /// AddStyle.
        /// </summary>
        public void SetupStyles(UtTable inTable )
        {
            foreach (UtTable.Record rec in inTable)
            {
                AddStyle(rec);
            }
        }

        /// <summary>
        /// The record's tfIcon value is the style's identity. A duplicate is ignored without any
        /// event, and the stored record is a copy made by pStyleRecord.
        /// </summary>
        public void AddStyle(UtTable.Record inRecord)
        {
            string zName = (string) inRecord["tfIcon"];
            Style zStyle = FindStyle(zName);
            if (zStyle == null)
            {
                zStyle = new Style();
                zStyle._Name = zName;
                zStyle.pStyleRecord = inRecord;

                int zNewSize = 1;

                if (_Styles != null)
                {
                    zNewSize = _Styles.Length + 1;
                }

                Array.Resize(ref _Styles, zNewSize);
                _Styles[zNewSize - 1] = zStyle;

                
                if (mEventDelegate != null)
                    mEventDelegate(EventType.STYLE_ADDED, pName, zStyle);
            }
        }

        /// <summary>
        /// Returns null, adding nothing, when the item has no Texture list. An existing style with
        /// the same IconName is returned as is, and its sub items are not added again. A new style
        /// takes unlock level 0 if the item is locked or 1 otherwise, and turns each non-null sub
        /// item into a sub-part Variation typed by GetItemPartType.
        /// </summary>
        public Style AddStyle(AvPartAssets.DBItem dbItem)
        {
            CommonInventoryDataItem item = dbItem._Item;
            if (item.Texture == null)
                return null;

            string zName = item.IconName;
            Style zStyle = FindStyle(zName);
            if (zStyle == null)
            {
                zStyle = new Style();
                zStyle._Name = zName;
                zStyle.pStyleRecord = null;
                zStyle.pStyleItem = item;
                zStyle._UnlockLevel = item.Locked ? 0 : 1;

                if (dbItem._SubItems != null)
                {
                    foreach (var subItem in dbItem._SubItems)
                    {
                        if (subItem != null)
                            zStyle.AddSubPartVariations(subItem, dbItem.GetItemPartType(subItem));
                    }
                }

                int zNewSize = 1;

                if (_Styles != null)
                {
                    zNewSize = _Styles.Length + 1;
                }
            
                Array.Resize(ref _Styles, zNewSize);
                _Styles[zNewSize - 1] = zStyle;

                
                if (mEventDelegate != null)
                    mEventDelegate(EventType.STYLE_ADDED, pName, zStyle);
            }

            return zStyle;
        }

        /// <summary>
        /// Same as the DB item overload but without sub items: null for an item without a Texture
        /// list, the existing style for a known IconName, otherwise a new item-based style plus a
        /// STYLE_ADDED event.
        /// </summary>
        public Style AddStyle(CommonInventoryDataItem item)
        {
            if (item.Texture == null)
                return null;

            string zName = item.IconName;
            Style zStyle = FindStyle(zName);
            if (zStyle == null)
            {
                zStyle = new Style();
                zStyle._Name = zName;
                zStyle.pStyleRecord = null;
                zStyle.pStyleItem = item;
                zStyle._UnlockLevel = item.Locked ? 0 : 1;

                int zNewSize = 1;

                if (_Styles != null)
                {
                    zNewSize = _Styles.Length + 1;
                }

                Array.Resize(ref _Styles, zNewSize);
                _Styles[zNewSize - 1] = zStyle;


                if (mEventDelegate != null)
                    mEventDelegate(EventType.STYLE_ADDED, pName, zStyle);
            }

            return zStyle;
        }

        /// <summary>
        /// Linear search that returns the first style whose _Name matches exactly; null slots are
        /// skipped, and null is returned for an empty list or no match.
        /// </summary>
        public Style FindStyle(string inName)
        {
            if (_Styles != null)
            {
                foreach (Style zStyle in _Styles)
                {
                    if (zStyle != null && zStyle._Name == inName)
                        return zStyle;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Walks the whole list starting at the given record, queueing every table whose tfUnlock
        /// is at least the current level, then requests only the bundle of the queue head. The
        /// handler requests each following table as the previous one finishes.
        /// </summary>
        public void SetupStylesFromListTable(UtTable.Record inTableRec)
        {
            for(;inTableRec.Exists(); inTableRec++)
            {
                int Unlock = (int) inTableRec["tfUnlock"];
                if (Unlock >= AvPartAssets.GetUnlockLevel())
                {
                    string zListTable = (string) inTableRec["tfTable"];
                    mPendingStyleTables.Add(zListTable);
                }
            }
            
            if (mPendingStyleTables.Count > 0)
            {
                // For an entry such as "StyleData/HatStyles/RedHats", this requests bundle
                // "RS_SHARED/StyleData"; the handler then reads text asset "HatStyles" and table
                // "RedHats".
                string[] zIDS = mPendingStyleTables[0].Split('/');
                string zBundleID = DATA_LOCATION + zIDS[0];
                RsResourceManager.Load(zBundleID, StyleListTableEventHandler);
            }
        }

        /// <summary>
        /// Treats every finished event as belonging to the queue head. The head is removed before
        /// the URL check, so a mismatch still consumes the entry (and is logged), and the chain
        /// continues. On COMPLETE the XML text is parsed and the named table's records become
        /// styles; a missing table is skipped without a message. ERROR only logs.
        /// </summary>
        public void StyleListTableEventHandler(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inObject)
        {
            if (inEvent == RsResourceLoadEvent.COMPLETE || inEvent == RsResourceLoadEvent.ERROR)
            {
                // first entry in mPendingStyleTables should match inURL and has to be removed before any other processing
                string zPendingTable = mPendingStyleTables[0];
                mPendingStyleTables.RemoveAt(0);
                
                string[] zIDS = zPendingTable.Split('/');
            
                if (!inURL.Contains(zIDS[0]))
                {
                    Debug.LogError("ERROR: INCORRECT URL AT TOP OF PENDING ASSET LIST: " + zPendingTable + " vs " + inURL);
                }
                else
                {
                    switch (inEvent)
                    {
                        case RsResourceLoadEvent.COMPLETE:
                            AssetBundle xmlBundle = (AssetBundle)inObject;
                            TextAsset xmlDB = (TextAsset)xmlBundle.Load(zIDS[1], typeof(TextAsset));
                            UtTableXMLReader zXMLTableReader = new UtTableXMLReader();
                            zXMLTableReader.LoadString(xmlDB.text);

                            // The reader is indexed by table name, the third segment of the entry;
                            // a null result means the XML held no such table.
                            UtTable zTable = zXMLTableReader[zIDS[2]];
                            if (zTable != null)
                                SetupStyles(zTable);
                            break;
                        case RsResourceLoadEvent.ERROR:
                            Debug.LogError("ERROR: UNABLE TO DOWNLOAD STYLE BUNDLE: " + inURL);
                            break;
                    }
                }

                // Starting the next download here, after the current one finished, keeps at most
                // one style table request outstanding.
                if(mPendingStyleTables.Count > 0)
                {
                    zIDS = mPendingStyleTables[0].Split('/');
                    string zBundleID = DATA_LOCATION + zIDS[0];
                    RsResourceManager.Load(zBundleID, StyleListTableEventHandler);
                }
            }
        }
    }
    
    /// <summary>
    /// A named StyleContainer whose SetupStyles may be called before its list record has been
    /// assigned. In that case it sets mPendingSetup, and the setup runs when pStyleListRec is
    /// assigned later.
    /// </summary>
    [System.Serializable]
    public class SharedStyle : StyleContainer
    {
        public string _Name = string.Empty;

        protected bool mPendingSetup = false;
        
        public override string pName
        {
            get { return _Name; }
        }
        
        public override UtTable.Record pStyleListRec
        {
            get { return base.pStyleListRec; }
            set
            {
                base.pStyleListRec = value;
                
                // if we're pending we're trying to catch a 'mini' race condition where there's a table update
                // and the data in the record we need gets wiped out.  Like a double buffer page flip
                if (mPendingSetup)
                {
                    base.SetupStyles();
                }
                
                // Cleared on every assignment, so a deferred setup runs at most once. Assigning
                // null while pending calls base.SetupStyles, which does nothing without a record.
                mPendingSetup = false;
            }
        }
        
        public override void SetupStyles()
        {
            if (pStyleListRec != null)
            {
                base.SetupStyles();
            }
            else
            {
                mPendingSetup = true;
            }
            
        }
    }
    
    [System.Serializable]
    
    public partial class Geometry
    {
        /// <summary>
        /// One mesh resource of a variation, named by a resource ID in _Name; _Prefab is filled in
        /// by Variation.pGeometry. These indexes address a variation's _Geometry array, where
        /// item-based variations put Part.Geometry2 at index 1.
        /// </summary>
        public const int FOOT_LEFT_INDEX = 0;
        public const int FOOT_RIGHT_INDEX = 1;
    
        public Transform _Prefab;
        public string _Name = string.Empty;

        /// <summary>
        /// Returns the sharedMesh of the renderer that FindRenderer locates on the prefab; null
        /// when the prefab is not loaded, no renderer is found, or it has no mesh.
        /// </summary>
        public Mesh pMesh
        {
            get
            {
                if (_Prefab != null)
                {
                    SkinnedMeshRenderer zRenderer = (SkinnedMeshRenderer) FindRenderer(_Prefab);
                    if (zRenderer != null && zRenderer.sharedMesh != null)
                    {
                        return zRenderer.sharedMesh;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Cached in the static mMaterialCache under _Name, so every Geometry with the same name
        /// shares one array, filled by whichever loads first. Renderer.materials hands back
        /// per-renderer material instances. Each instance is passed to DontDestroyOnLoad before
        /// caching, and nothing in this class removes cache entries.
        /// </summary>
        public Material[] pMaterials
        {
            get
            {
                Material[] mats;
                
                if(mMaterialCache.TryGetValue(_Name, out mats))
                    return mats;
                
                if (_Prefab != null)
                {
                    SkinnedMeshRenderer zRenderer = (SkinnedMeshRenderer) FindRenderer(_Prefab);
                    if (zRenderer != null && zRenderer.materials != null)
                    {
                        mats = zRenderer.materials;
                        
                        for(int i=0; i<mats.Length;i++)
                            GameObject.DontDestroyOnLoad(mats[i]);
                        
                        mMaterialCache[_Name] = mats;
                        
                        return mats;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Clones the prefab, so pGeometry must have run on a READY variation first; returns null
        /// while _Prefab is unset. Unity's implicit bool conversion also treats a destroyed prefab
        /// as false.
        /// </summary>
        public Transform Instantiate()
        {
            if (_Prefab)
            {
                Transform zInstanceRoot = (Transform) GameObject.Instantiate(_Prefab);

                if (zInstanceRoot == null)
                {
                    Debug.LogError("INSTANTIATE PREFAB FAILED!!");
                }
                return zInstanceRoot;
            }
            return null;
        }
    }

    public static string[] mTypeNames = { "Legs", "Top", "Head", "Hair", "Hat", "Feet", "Wing", "Tail" };
    
    /// <summary>
    /// These names match the part names that SavePresetToAvatar writes to ("Eyes", "Mouth",
    /// "Skin").
    /// </summary>
    public static string[] mSharedStyleNames = { "Eyes", "Mouth", "Skin" };
    
    /// <summary>
    /// Keyed by Geometry _Name, shared across all parts and variations for the life of the process.
    /// </summary>
    public static Dictionary<string, Material[]> mMaterialCache = new Dictionary<string, Material[]>();

    /// <summary>
    /// One selectable shape of a part: its geometry plus its own Styles, since it is a
    /// StyleContainer. Load queues the icon and geometry bundles and makes sure a default style
    /// gets loaded. If styles already exist, it loads GetDefaultStyle directly. Otherwise it pulls
    /// the first qualifying style table from the list record and loads the first style that table
    /// adds.
    /// </summary>
    public class Variation : StyleContainer
    {
        /// <summary>
        /// When false, GetDefaultStyleForIcon returns null, and an item-based pIcon uses the part's
        /// IconName instead of a style's.
        /// </summary>
        public static bool _UseFirstUnlockedIcon = false;
        
        public string _Name = string.Empty;
        public string _Type = string.Empty;
        public Texture _Icon;
        public Geometry[] _Geometry;

        protected List<string> mPendingAssets = new List<string>();
        private UtTable.Record mxVariationRecord;
        private CommonInventoryDataItem mVariationItem;
        /// <summary>
        /// Defaults to 9. The table path overwrites it from tfUnlock, and the item path sets 0 for
        /// locked items or 1 otherwise.
        /// </summary>
        public int _UnlockLevel = 9;
        public State _State = State.NOT_LOADED;
        /// <summary>
        /// True from Load until the first STYLE_ADDED arrives, on variations that started with no
        /// styles but have a style list record.
        /// </summary>
        private bool mPendingDefaultStyle = false;

        /// <summary>
        /// When true, GetDefaultStyleForIcon picks the first style; when false, it finds none.
        /// </summary>
        public static bool mForceStyleIcon = true;

        /// <summary>
        /// Item-path setup: a null record, name and unlock level from the item. Geometry is created
        /// only when AssetName is non-empty. It holds one Geometry named AssetName, plus a second
        /// from Part.Geometry2 when that is non-empty. For example, AssetName "a/b/Boot" with
        /// Geometry2 "a/b/BootR" gives two entries.
        /// </summary>
        public void SetItemData(CommonInventoryDataItem item, string typeName)
        {
            _Name = item.IconName;
            _UnlockLevel = item.Locked ? 0 : 1;

            pVariationRecord = null;
            pVariationItem = item;

            if (item.AssetName != null && item.AssetName != string.Empty)
            {
                int zArraySize = 1;
                if (item.Part != null && item.Part.Geometry2 != null && item.Part.Geometry2.Length > 0)
                    zArraySize = 2;

                _Geometry = new Geometry[zArraySize];
                _Geometry[0] = new Geometry();
                _Geometry[0]._Name = item.AssetName;

                if (zArraySize == 2)
                {
                    _Geometry[1] = new Geometry();
                    _Geometry[1]._Name = item.Part.Geometry2;
                }
            }
        }

        public override string pName
        {
            get { return _Name; }
        }

        /// <summary>
        /// Table-based variations use the first style. Item-based ones take the first style whose
        /// item is unlocked, or simply the first style when SubscriptionInfo.pIsMember is true, and
        /// fall back to the first style. For example, with styles [locked, unlocked], a non-member
        /// gets the second and a member gets the first.
        /// </summary>
        public Style GetDefaultStyle()
        {
            if (_Styles == null || _Styles.Length == 0)
                return null;

            if (pVariationRecord != null)
            {
                // backward compatibility for csv based variations
                return _Styles[0];
            }

            foreach (var style in _Styles)
            {
                if (style.pStyleItem.Locked == false || SubscriptionInfo.pIsMember)
                    return style;
            }
            return _Styles[0];
        }

        /// <summary>
        /// Returns null when _UseFirstUnlockedIcon is off or there are no styles, and the first
        /// style for table-based variations. Otherwise the loop returns the first style when
        /// mForceStyleIcon is true; no lock state is consulted.
        /// </summary>
        public Style GetDefaultStyleForIcon()
        {
            if (_UseFirstUnlockedIcon == false)
                return null;

            if (_Styles == null || _Styles.Length == 0)
                return null;

            if (pVariationRecord != null)
            {
                // backward compatibility for csv based variations
                return _Styles[0];
            }

            foreach (var style in _Styles)
            {
                if (mForceStyleIcon)
                    return style;
            }
            return null;
        }

        /// <summary>
        /// Loaded on the first read after READY. The table path uses tfIcon. The item path takes
        /// the icon of GetDefaultStyleForIcon's style, or else the part's IconName, split "a/b/c"
        /// into bundle "a/b" and texture "c".
        /// </summary>
        public Texture pIcon
        {
            get
            {
                if (pState == State.READY)
                {
                    if (_Icon == null)
                    {
                        if (pVariationRecord != null)
                        {
                            _Icon = AssetLoader.Load<Texture>(pVariationRecord, "tfIcon");
                        }
                        else
                        {
                            Style style = GetDefaultStyleForIcon();
                            string[] zIDS;
                            if (style != null)
                            {
                                zIDS = style.pStyleItem.IconName.Split('/');
                            }
                            else
                            {
                                zIDS = pVariationItem.Part.IconName.Split('/');
                            }
                            _Icon = CoBundleLoader.LoadTexture(CoBundleLoader.FindBundle(zIDS[0] + "/" + zIDS[1]), zIDS[2]);
                        }
                    }
                    return _Icon;
                }
                return null;
            }
        }

        /// <summary>
        /// When READY, loads a Transform prefab for each Geometry that has no prefab yet, skipping
        /// names that are "NULL" or empty. The table path uses bundle "RS_SHARED/first" and asset
        /// "second"; the item path uses bundle "first/second" and asset "third". A missing asset in
        /// a found bundle returns null for the whole array, while prefabs already loaded stay set.
        /// A missing bundle only logs and leaves that prefab null.
        /// </summary>
        public Geometry[] pGeometry
        {
            get
            {
                if (pState == State.READY)
                {
                    if (_Geometry != null)
                    {
                        foreach (Geometry zGeo in _Geometry)
                        {
                            if (zGeo._Name.Equals("NULL", StringComparison.InvariantCultureIgnoreCase) ||
                                zGeo._Name == string.Empty)
                                continue;

                            if (zGeo._Prefab == null)
                            {
                                string[] zBundleIDs = zGeo._Name.Split('/');
                                string zAssetName = string.Empty;
                                AssetBundle zBundle = null;
                                if (pVariationRecord != null)
                                {
                                    zBundle = (AssetBundle)RsResourceManager.Load(DATA_LOCATION + zBundleIDs[0]);
                                    zAssetName = zBundleIDs[1];
                                }
                                else
                                {
                                    zBundle = CoBundleLoader.FindBundle(zBundleIDs[0] + "/" + zBundleIDs[1]);
                                    zAssetName = zBundleIDs[2];
                                }
                                if (zBundle != null)
                                {
                                    zGeo._Prefab = (Transform) zBundle.Load(zAssetName, typeof(Transform));
                                    if (zGeo._Prefab == null)
                                    {
                                        Debug.LogError("ERROR: GEO NOT LOADED: " + zAssetName);
                                        return null;
                                    }
                                }
                                else
                                {
                                    Debug.LogError("ERROR: ASSET BUNDLE NOT LOADED: " + zGeo._Name);
                                }
                            }
                        }
                    }
                    return _Geometry;
                }
                return null;
            }
        }

        /// <summary>
        /// Null is accepted and stored as null; a null record selects the item path in Load, pIcon,
        /// pGeometry and the default-style methods.
        /// </summary>
        public UtTable.Record pVariationRecord
        {
            get { return mxVariationRecord; }
            set
            {
                // get a copy of the passed in record so it doesn't randomly change when table reloads.
                if (value == null)
                    mxVariationRecord = null;
                else
                    mxVariationRecord = new UtTable.Record(value);
            }
        }

        public CommonInventoryDataItem pVariationItem
        {
            get { return mVariationItem; }
            set { mVariationItem = value; }
        }
        
        public State pState
        {
            get { return _State; }
            set { _State = value; }
        }

        /// <summary>
        /// True when this variation's unlock level is below the current level from
        /// AvPartAssets.GetUnlockLevel().
        /// </summary>
        public bool pLocked
        {
            get { return _UnlockLevel < AvPartAssets.GetUnlockLevel(); }
        }
        
        /// <summary>
        /// Runs only from NOT_LOADED. It queues the icon and geometry bundles, then arranges the
        /// default style. State goes to LOADING before the final check, and READY comes either
        /// right away, from ResourceEventHandler, or, when a default style is still pending, from
        /// StyleUpdateEventHandler.
        /// </summary>
        public void Load()
        {
            if (pState == State.NOT_LOADED)
            {
                pState = State.LOADING_PREP;

                if (pVariationRecord != null)
                {
                    // load the icon and eye src uri as well
                    // loads all the data files needed for this record  this will have been filled in from the csv.
                    string zRes = (string)pVariationRecord["tfIcon"];
                    string[] zIDS = zRes.Split('/');

                    mPendingAssets.Add(zRes);
                    string zBundleID = DATA_LOCATION + zIDS[0];
                    RsResourceManager.Load(zBundleID, ResourceEventHandler);

                    // add the shaded file geo maps to the queue as well.
                    // go through the data fields
                    int zFieldIndex = pVariationRecord.pTable.GetFieldIndex("tfGeo");
                    int zArraySize = pVariationRecord.GetArraySize(zFieldIndex);
                    for (int i = 0; i < zArraySize; i++)
                    {
                        zRes = pVariationRecord.GetArrayElementValue<string>(zFieldIndex, i);
                        if (zRes.Equals("NULL", StringComparison.InvariantCultureIgnoreCase) == false && zRes != string.Empty)
                        {
                            zIDS = zRes.Split('/');
                            mPendingAssets.Add(zRes);
                            zBundleID = DATA_LOCATION + zIDS[0];
                            RsResourceManager.Load(zBundleID, ResourceEventHandler);
                        }
                    }
                }
                else
                {
                    // load the icon
                    string[] zIDS = pVariationItem.IconName.Split('/');
                    mPendingAssets.Add(zIDS[1] + "/" + zIDS[2]);
                    RsResourceManager.Load(zIDS[0] + "/" + zIDS[1], ResourceEventHandler);

                    if (pVariationItem.Part != null && pVariationItem.Part.IconName != null)
                    {
                        string iconSrc = pVariationItem.Part.IconName;
                        zIDS = iconSrc.Split('/');
                        mPendingAssets.Add(zIDS[1] + "/" + zIDS[2]);
                        RsResourceManager.Load(zIDS[0] + "/" + zIDS[1], ResourceEventHandler);
                    }

                    // load the geos.
                    if (_Geometry != null)
                    {
                        // Only three-segment geometry names are queued. "NULL" in any letter case
                        // is skipped silently, and other malformed names are logged and skipped.
                        foreach (Geometry geo in _Geometry)
                        {
                            zIDS = geo._Name.Split('/');
                            if (zIDS.Length != 3)
                            {
                                if (!geo._Name.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                                {
                                    Debug.LogError("Invalid avatar Geo res name : " + geo._Name);
                                }
                                continue;
                            }
                            mPendingAssets.Add(zIDS[1] + "/" + zIDS[2]);
                            RsResourceManager.Load(zIDS[0] + "/" + zIDS[1], ResourceEventHandler);
                        }
                    }
                }

                // If the variation is plain with no style, then we need to load the first style in its list
                if (_Styles == null || _Styles.Length < 1)
                {
                    if(pStyleListRec != null && pStyleListRec.Exists())
                    {
                        mPendingDefaultStyle = true;
                        mEventDelegate += StyleUpdateEventHandler;
                    }
                }
                else
                {
                    // The default style starts loading at once, alongside the variation's assets;
                    // the variation's READY state does not wait for that style.
                    Style zDefStyle = GetDefaultStyle();
                    zDefStyle.Load();
                }
                
                pState = State.LOADING;
                
                // Handles the case where every callback fired while the state was LOADING_PREP. At
                // that time the handler did nothing, so the next step has to start here.
                if (mPendingAssets.Count == 0)
                {
                    if (mPendingDefaultStyle)
                    {
                        // Queues the first qualifying style table. READY is then set by
                        // StyleUpdateEventHandler once that table adds its first style.
                        SetupNextListEntry();
                    }
                    else
                    {
                        pState = State.READY;
                    }
                }
            }
        }

        /// <summary>
        /// Same draining as Style.ResourceEventHandler: COMPLETE and ERROR both clear every pending
        /// entry whose first segment occurs in the URL. When the list empties, the variation either
        /// goes to READY or, if a default style is still pending, starts fetching the style table.
        /// </summary>
        public void ResourceEventHandler(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inObject)
        {
            if (inEvent == RsResourceLoadEvent.COMPLETE || inEvent == RsResourceLoadEvent.ERROR)
            {
                // loop through the pending assets to see if the data file url matches any of them
                int i = 0;
                while (i < mPendingAssets.Count)
                {
                    string[] zIDS = mPendingAssets[i].Split('/');
                    if (inURL.Contains(zIDS[0]))
                    {
                        mPendingAssets.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }

                if (mPendingAssets.Count == 0 && pState != State.LOADING_PREP)
                {
                    if (mPendingDefaultStyle)
                    {
                        SetupNextListEntry();
                    }
                    else
                    {
                        pState = State.READY;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only on the first STYLE_ADDED after Load: it clears the flag, so later additions
        /// from the same table are ignored even though the handler stays subscribed. It then loads
        /// that style, which is the first new record of the first table fetched, and marks the
        /// variation READY if its own assets have already drained.
        /// </summary>
        public void StyleUpdateEventHandler(EventType inType, string inName, object inData)
        {
            if (mPendingDefaultStyle && inType == EventType.STYLE_ADDED)
            {
                // this should stop listening so that we don't keep loading stuff
                mPendingDefaultStyle = false;
                Style style = (Style) inData;
                style.Load();

                // The guard mirrors the resource handler; this handler is reached only after Load
                // has moved the state to LOADING, so READY follows once nothing is pending.
                if (mPendingAssets.Count == 0 && pState != State.LOADING_PREP)
                {
                    pState = State.READY;
                }
            }
        }
    }
}
