using UnityEngine;

// Runs the game between screens; the hub level holds one, kept across levels. RANDOM mode chains random mini-games.
public class LhGameManager : MonoBehaviour
{
    public static GAME_MODE m_gameMode = GAME_MODE.NORMAL;
    public static int m_starCount = 0;
    public static string _AndroidFullVersionLink = "market://search?q=Learning+House";

    public int _EnableDemoHatStart = 0;
    public int _EnableDemoHatEnd = 0;
    public string _AndroidMoreApplsLink;

    private static LhGameManager mInstance = null;
    private bool mNotificationsAvailable;

    public static LhGameManager pInstance
    {
        get { return mInstance; }
    }

    public bool pNotificationsAvailable
    {
        get { return mNotificationsAvailable; }
        set { mNotificationsAvailable = value; }
    }

    private void Awake()
    {
        if (mInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    // The app sent to the background or brought back: the social plug-in is told.
    private void OnApplicationPause(bool inPause)
    {
        SocialGameNetwork.Pause(inPause);
    }

    // A random session starts with no stars won.
    public static void SetGameMode(GAME_MODE inMode)
    {
        m_gameMode = inMode;
        if (inMode == GAME_MODE.RANDOM)
        {
            m_starCount = 0;
        }
    }

    // Only the games of the demo window's hats (hat i is row i).
    public static int getNextRandomLevel()
    {
        UtTable table = LhStatics.pActivityTable;
        int row = Random.Range(mInstance._EnableDemoHatStart, mInstance._EnableDemoHatEnd + 1);
        return table.GetValue<int>(table.GetFieldIndex("tfActivityID"), row);
    }

    public static void startMiniGame(int inActivityID)
    {
        UtTable table = LhStatics.pActivityTable;
        int row = table.FindRecord(0, table.GetFieldIndex("tfActivityID"), inActivityID);
        CmLessonData.pSetByLessonMenu = false;
        RsResourceManager.LoadLevel(table.GetValue<string>(table.GetFieldIndex("tfScene"), row));
    }

    public static void startRandomMiniGame()
    {
        startMiniGame(getNextRandomLevel());
    }

    public static void SignalMiniGameOver(bool inWon)
    {
        if (inWon)
        {
            m_starCount++;
        }
        startRandomMiniGame();
    }
}
