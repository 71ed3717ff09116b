/// <summary>
/// Prefixes of the analytics design events; ids and values are appended after the colon.
/// </summary>
public static class begin_analytic
{
    /// <summary>
    /// Each value is its field name followed by a colon, so an event string reads as prefix then
    /// id, e.g. StartUP plus an id.
    /// </summary>
    public static string StartUP = "StartUP:";
    public static string ComedyOpen = "ComedyOpen:";
    public static string FaceReward = "FaceReward:";
    public static string GirlMostPop = "GirlMostPop:";
    public static string CareerChoose = "CareerChoose:";
    public static string ShopMoney = "ShopMoney:";
    public static string ShopItem = "ShopItem:";
    public static string SkillLearn = "SkillLearn:";
    public static string TrickGet = "TrickGet:";
    public static string TaskComplete = "TaskComplete:";
    public static string AchievementJob = "AchievementJob:";
    /// <summary>
    /// AchievementNaodongLevel follows the same name-plus-colon pattern as the other achievement
    /// prefixes.
    /// </summary>
    public static string AchievementNaodongLevel = "AchievementNaodongLevel:";
    /// <summary>
    /// The six End prefixes share one shape; the value appended after the colon is chosen by the
    /// caller.
    /// </summary>
    public static string EndIQ = "EndIQ:";
    public static string EndEQ = "EndEQ:";
    public static string EndStamination = "EndStamination:";
    public static string EndMemory = "EndMemory:";
    public static string EndImagine = "EndImagine:";
    public static string EndCharm = "EndCharm:";
    /// <summary>
    /// These are static fields rather than constants, so they are read at run time like any other
    /// field.
    /// </summary>
    public static string AchievementScore = "AchievementScore:";
    public static string AchievementGeneration = "AchievementGeneration:";
}
