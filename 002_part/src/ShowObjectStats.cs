/*
 * Debug overlay that scans every loaded Unity object, shows counts by category on screen, and can
 * dump a sorted per-type listing to the log. Update cycles the display mode on the "1" key. In
 * OBJECTS mode, Update also runs the log dump when "b" is released, and OnGUI draws the category
 * box. Both Update and OnGUI do nothing while the static mEnabled flag is false. The type table
 * and string builder are fields reused on every call, and the object is kept alive across scene
 * loads.
 */
using UnityEngine;
using System.Text;

public class ShowObjectStats : MonoBehaviour {

    private const uint MEM64 = 64 * 1024 * 1024;

    private const uint MEM1_GOOD = 2048;
    private const uint MEM1_WARNING = 1024;

    private const uint MEM2_GOOD = 5120;
    private const uint MEM2_WARNING = 2048;

    public GUISkin _Skin;
    /// <summary>
    /// Only gates the "b" log dump in Update; the on-screen counts in OnGUI do not check it.
    /// </summary>
    public bool _EnableObjectDump = true;
    /// <summary>
    /// Top-left corner of the GUI layout area; it is read once in Awake, so later changes have no
    /// effect.
    /// </summary>
    public Vector2 _Position = new Vector2(0.0f, 0.0f);

    /// <summary>
    /// One row of the type statistics: a type name and how many objects of that type were found in
    /// a dump.
    /// </summary>
    private struct TypeInfo {
        public string mTypeName;
        public int mTypeCount;
    }

    /// <summary>
    /// Fixed table of at most 512 type rows, refilled on each dump. A null mTypeName marks the end
    /// of the rows written by the latest dump.
    /// </summary>
    private TypeInfo [] mTypeInfo = new TypeInfo[512];
    /// <summary>
    /// Reused for the OnGUI text; it is cleared by setting Length to 0 before each build.
    /// </summary>
    private StringBuilder mStringBuilder = new StringBuilder(512);

    int mNPC = 0;
    Rect mLayoutArea;
    /// <summary>
    /// Largest free block in kilobytes from OnMem1TransUpdate, or -1 until that method has been
    /// called.
    /// </summary>
    int mMem1LastTrans = -1;
    int mMem2LastTrans = -1;

    /// <summary>
    /// Cycled in order by the "1" key; COUNT is only the wrap-around limit, never a shown mode.
    /// </summary>
    public enum DisplayMode {
        NONE,
        OBJECTS,
        MEMORY,
        TASKS,
        COUNT
    }

    /// <summary>
    /// Static, so one flag switches the overlay on or off for all instances at once.
    /// </summary>
    public static bool mEnabled = true;

    public DisplayMode _DisplayMode;

	// Use this for initialization
	void Awake () {
        mTypeInfo.Initialize();
        // The area takes its size from the screen at Awake time and is never recomputed
        // afterwards.
        mLayoutArea = new Rect(_Position.x, _Position.y, Screen.width, Screen.height);

        // Keeps the overlay and its settings alive when a new scene is loaded.
        DontDestroyOnLoad(gameObject);
	}

    /// <summary>
    /// Sorts objects by type name and then by object name. A null object compares as the empty
    /// string, so nulls sort ahead of any object with a non-empty type name.
    /// </summary>
    public static int ObjectComparison(Object inObj1, Object inObj2) {
        string typeName1 = (inObj1 == null) ? string.Empty : inObj1.GetType().ToString();
        string typeName2 = (inObj2 == null) ? string.Empty : inObj2.GetType().ToString();

        int result = string.Compare(typeName1, typeName2);

        // Ties on the type name fall back to the object name, giving a stable order within one
        // type.
        if (result == 0) {
            typeName1 = (inObj1 == null) ? string.Empty : inObj1.name;
            typeName2 = (inObj2 == null) ? string.Empty : inObj2.name;

            result = string.Compare(typeName1, typeName2);
        }

        return result;
    }

    /// <summary>
    /// The argument must hold a boxed int, or the cast throws. The value is stored in kilobytes:
    /// 3145728 becomes 3072.
    /// </summary>
    void OnMem1TransUpdate(object inLargestFreeBlock) {
        mMem1LastTrans = ((int)inLargestFreeBlock) / 1024;
    }

    void OnMem2TransUpdate(object inLargestFreeBlock) {
        mMem2LastTrans = ((int)inLargestFreeBlock) / 1024;
    }
    
    // Update is called once per frame
    void Update() {

        if (mEnabled) {
            
            if (Input.GetKeyUp("1")) {
                // Steps to the next mode. From TASKS the next value is COUNT, which wraps back to
                // NONE.
                _DisplayMode = (DisplayMode)((int)_DisplayMode + 1);

                if (_DisplayMode >= DisplayMode.COUNT) {
                    _DisplayMode = DisplayMode.NONE;
                }
            }

            // The dump runs only once per key release, in OBJECTS mode, and only when dumping is
            // enabled.
            if (_DisplayMode == DisplayMode.OBJECTS && _EnableObjectDump && Input.GetKeyUp("b")) {
                Object[] objs = FindObjectsOfTypeAll(typeof(Object));

                // NOTE: FindObjectsOfTypeAll() does not seem to return the Objects in a consistentent
                //       order between different runs so we need to sorted them.
                System.Array.Sort(objs, ObjectComparison);

                // currentType holds the type of the run being counted. Because the array is sorted
                // by type name, objects of one type sit next to each other.
                System.Type currentType = null;
                System.Type nextType = null;
                
                int typeCount = 0;
                int typeIdx= 0;

                Debug.Log("<<>><<>><<>><<>><<>> Begin Object List <<>><<>><<>><<>><<>>");
                Debug.Log(">>>>>>>>>> Format: Type, Name");

                string objList = string.Empty;

                foreach (Object obj in objs) {
                    // Null entries are logged and skipped, so they never join a type run.
                    if (obj == null) {
                        Debug.Log("NULL");
                        continue;
                    }

                    nextType = obj.GetType();

                    // A new type closes the previous run and records it. The typeCount check skips
                    // this for the very first object, when no run is open yet.
                    if (!nextType.Equals(currentType) && typeCount != 0) {

                        string typeName = (currentType == null) ? "NULL" : currentType.ToString();

                        // When all 512 rows are already used, the run is only logged with an error
                        // and not stored.
                        if (typeIdx < mTypeInfo.Length) {
                            mTypeInfo[typeIdx].mTypeName = typeName;
                            mTypeInfo[typeIdx].mTypeCount = typeCount;

                            ++typeIdx;
                        }
                        else {
                            Debug.LogError("ERROR: TYPE COUNT EXCEEDS LIMIT OF " + mTypeInfo.Length.ToString());
                        }

                        Debug.Log("-->-->-->-->--> " + typeName + " Count: " + typeCount.ToString());
                        typeCount = 0;
                    }

                    // Every object goes into one long string that is logged once after the loop,
                    // instead of one log call per object.
                    objList = objList + nextType.ToString() + ",\t\t" + obj.name + ",\t\t";

                    currentType = nextType;
                    ++typeCount;
                }

                // Stores the last run, which the loop never closes. If the table is already full,
                // this run is dropped silently.
                if (typeCount != 0 && typeIdx < mTypeInfo.Length) {
                    mTypeInfo[typeIdx].mTypeName = currentType.ToString();
                    mTypeInfo[typeIdx].mTypeCount = typeCount;
                    ++typeIdx;
                }

                Debug.Log("****=============> " + objList);

                // Writes the end marker that stops the stats loop below. With a full table there
                // is no marker, and the loop reads all 512 rows.
                if (typeIdx < mTypeInfo.Length) {
                    mTypeInfo[typeIdx].mTypeName = null;
                }
                // typeIdx is reused from here on to count how many rows get printed.
                typeIdx = 0;

                Debug.Log("<--><--><--><--><--> End Object List <--><--><--><--><-->");

                Debug.Log("++>++>++>++>++> Begin Type Stats <++<++<++<++<++");
                Debug.Log(">>>>>>>>>> Format: Type = Count");

                foreach (TypeInfo typeInfo in mTypeInfo) {
                    if (typeInfo.mTypeName == null) {
                        break;
                    }

                    Debug.Log(typeInfo.mTypeName + "\t= " + typeInfo.mTypeCount.ToString());
                    ++typeIdx;
                }

                Debug.Log(">>>>>>>>>> TypeCount: " + typeIdx.ToString());
                Debug.Log("-->-->-->-->--> End Type Stats <--<--<--<--<--");
            }
        }
	}

    /// <summary>
    /// Runs the full object scan on every OnGUI call, so the cost is paid each time the GUI is
    /// processed, not once per frame.
    /// </summary>
    void OnGUI() {
        if (mEnabled) {

            switch (_DisplayMode) {
                case DisplayMode.OBJECTS:
                {
                    int numTextures = 0;
                    int numAudioClips = 0;
                    int numMeshes = 0;
                    int numGameObjects = 0;
                    int numComponents = 0;
                    int numNull = 0;

                    Object[] objs = FindObjectsOfTypeAll(typeof(Object));

                    // "All" uses objs.Length, so it also includes nulls and objects that fit none
                    // of the categories below.
                    foreach (Object obj in objs) {
                        if (obj == null) {
                            ++numNull;
                            continue;
                        }

                        System.Type objType = obj.GetType();

                        // The else-if chain puts each object into at most one category, checked in
                        // this order. Subclasses count under their base category through
                        // IsAssignableFrom.
                        if (typeof(Texture).IsAssignableFrom(objType)) {
                            ++numTextures;
                        }
                        else if (typeof(AudioClip).IsAssignableFrom(objType)) {
                            ++numAudioClips;
                        }
                        else if (typeof(Mesh).IsAssignableFrom(objType)) {
                            ++numMeshes;
                        }
                        else if (typeof(GameObject).IsAssignableFrom(objType)) {
                            ++numGameObjects;
                        }
                        else if (typeof(Component).IsAssignableFrom(objType)) {
                            ++numComponents;
                        }
                    }

                    // Applies the assigned skin before drawing. A null _Skin falls back to Unity's
                    // default skin.
                    GUI.skin = _Skin;

                    mStringBuilder.Length = 0;

                    mStringBuilder.Append("Object Stats:");
                    mStringBuilder.Append("\nAll ");
                    mStringBuilder.Append(objs.Length);
                    mStringBuilder.Append("\nTextures ");
                    mStringBuilder.Append(numTextures);
                    mStringBuilder.Append("\nAudioClips ");
                    mStringBuilder.Append(numAudioClips);
                    mStringBuilder.Append("\nMeshes ");
                    mStringBuilder.Append(numMeshes);
                    mStringBuilder.Append("\nGameObjects ");
                    mStringBuilder.Append(numGameObjects);
                    mStringBuilder.Append("\nComponents ");
                    mStringBuilder.Append(numComponents);
                    mStringBuilder.Append("\nNulls ");
                    mStringBuilder.Append(numNull);

                    GUILayout.BeginArea(mLayoutArea);

                    GUILayout.Box(mStringBuilder.ToString());

                    GUILayout.EndArea();
                }
                break;

                // MEMORY and TASKS draw nothing; only OBJECTS produces output.
                case DisplayMode.MEMORY:
                break;
            }
        }
    }
}
