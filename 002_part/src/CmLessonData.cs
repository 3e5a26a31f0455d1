// TEMPORARY: only what LhGameManager needs until issue 7's CmLessonData lands; take issue 7's file on merge.
public class CmLessonData
{
    public static bool pSetByLessonMenu { get; set; }
}
