// Stand-in for the WeGame "rail" SDK (namespace rail). The real SDK isn't available here and no WeGame client runs,
// so nothing implements IRailUtils (the game's wegame.GetRailUtils() gives null).
namespace rail
{
    public enum RailResult { kSuccess = 0 }

    public enum EnumRailDirtyWordsType { kRailDirtyWordsTypeNormalAllowWords = 0 }

    public class RailDirtyWordsCheckResult
    {
        public EnumRailDirtyWordsType dirty_type;
    }

    public interface IRailUtils
    {
        RailResult DirtyWordsFilter(string words, bool replace_sensitive, RailDirtyWordsCheckResult check_result);
    }
}
