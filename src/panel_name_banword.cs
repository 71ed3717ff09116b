/*
 * Decides whether a piece of text is acceptable, choosing a check from the platform reported by
 * global_data. On WeGame it uses the rail SDK's dirty-word filter and falls back to a local
 * substring scan of BanwordList if the SDK utilities can't be obtained or the call fails. Steam
 * uses only the local scan, and other platforms accept any text. The single instance is created on
 * first access to Instance and keeps the rail utilities object after the first successful lookup.
 */
using System.Xml;
using rail;
using UnityEngine;

public class panel_name_banword
{
    private XmlDocument banworDocument;
    private static panel_name_banword instance;


    public panel_name_banword()
    {

    }

    public static panel_name_banword Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new panel_name_banword();
            }
            return instance;
        }
    }

    /// <summary>
    /// 输入是否合规
    /// </summary>
    /// <param name="t">输入的文本</param>
    /// <returns>合规返回true</returns>
    public bool onvaluechange(string t)
    {
        switch (global_data.InstanceGlobalData.GetPlatform())
        {
            //走WeGame平台审核
            case Platform.weGame:
            {
                return CheckDirtyWordOnWeGame(t);
            }
            //走steam平台审核
            case Platform.Steam:
            {
                return CheckDirtyWordOnSteam(t);
            }
            // Platforms other than WeGame and Steam skip checking entirely.
            default:
                return true;
        }
    }

    /// <summary>
    /// 通过steam走退化判断
    /// </summary>
    /// <param name="words"></param>
    /// <returns></returns>
    private bool CheckDirtyWordOnSteam(string words)
    {
        int dirtyCount = 0;
        //屏蔽次数
        int banwordCount = 0;
        // The scan stops at the first list entry found inside the text; with the list {"ab"},
        // "xaby" returns false. Empty text always passes.
        foreach (string w in global_data.InstanceGlobalData.BanwordList)
        {
            banwordCount++;
            if (words.Contains(w) && words.Length != 0)
            {
                Debug.Log("包含敏感词汇:" + w + ",需要进行替换");
                dirtyCount++;
                break;
            }
        }

        if (dirtyCount >= 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    private IRailUtils railUtils;
    /// <summary>
    /// 通过WeGame走屏蔽词判断
    /// </summary>
    /// <param name="words"></param>
    /// <returns></returns>
    private bool CheckDirtyWordOnWeGame(string words)
    {
        var result = new rail.RailDirtyWordsCheckResult();
        // While the lookup keeps returning null, nothing is cached and each call tries again.
        if (railUtils == null)
        {
            railUtils = wegame.Instance.GetRailUtils();
            if (railUtils == null)
            {
                Debug.Log("RailUtils初始化失败");
                return CheckDirtyWordOnSteam(words);
            }
        }
        var wegameDirtyCheckRes = railUtils.DirtyWordsFilter(words, true, result);
        if (wegameDirtyCheckRes == RailResult.kSuccess)
        {
            // Text passes only if the SDK classes it as normal allowed words, and text containing
            // a space is rejected even then.
            if(result.dirty_type!= EnumRailDirtyWordsType.kRailDirtyWordsTypeNormalAllowWords || words.Contains(" "))
            {
                    //检查失败
                    return false;
            }

            //都没问题，检查成功
            return true;
        }
        else
        {
            // An SDK error falls back to the local list instead of rejecting the text.
            Debug.Log("SDK验证屏蔽词没有成功");
            return CheckDirtyWordOnSteam(words);
        }
    }

}
