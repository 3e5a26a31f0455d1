// The lesson being played: set by the lesson menu (or by a game started on its own), read by the games and the
// content manager; pCurMastered goes back to the lesson menu.
public class CmLessonData
{
    public static int pActivityID;
    public static int pLessonID;
    public static string pLessonDisplayName;
    public static string pContentFile;
    public static string pContentTableName;
    public static string pAssetBundleName;
    public static int pMinQuestionsPerRound;
    public static double pTargetMasteryPercentage = 80.0;
    public static bool pIsExposure;
    public static bool pPlayTutorial;
    public static bool pCurMastered;
    public static bool pPrevMastered;
    public static bool pSetByLessonMenu;
}
