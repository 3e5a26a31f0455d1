using System.Collections.Generic;

/// <summary>
/// LhStatics holds the static variables shared among the modules in Learning House.
/// </summary>
public class LhStatics
{
  public static LhActivityStatus pMasteryStatus;
  public static bool pLaunchedLesson;
  public static int pLessonIndex;
  public static int pCurLessonScrollIdx;
  public static int pActivityIndex;
  public static int pActivityID;
  public static string pSceneName;
  public static string pActivityName;
  public static string pActivityIconName;
  public static string pActivityVOName;
  public static UtTable pActivityTable;
  public static UtTableXMLReader pLessonXML;
  public static UtTable pLessonTable;
  public static bool pReturningUser = false;
}

public class LhLessonStatus : Dictionary<int /*lesson id*/, bool /*status*/> { }
public class LhActivityStatus : Dictionary<int /*activity id*/, LhLessonStatus /*lesson status*/ > { }
