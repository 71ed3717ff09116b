/// <summary>
/// Resources-relative folder of the XML data tables.
/// </summary>
public static class PathUtil
{
    public static string configPath = "Config";
}
