using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the whole program shares: the platform, the banned words, achievements and the start of
/// a game.
/// </summary>
public class global_data
{
    static global_data instance;

    public static global_data InstanceGlobalData
    {
        get
        {
            if (instance == null)
                instance = new global_data();
            return instance;
        }
    }

    /// <summary>
    /// The store this build is made for.
    /// </summary>
    public Platform platform = Platform.Steam;

    List<string> banwordList;

    /// <summary>
    /// The local list of banned words, one a line in Config/banword.
    /// </summary>
    public IEnumerable<string> BanwordList
    {
        get
        {
            if (banwordList == null)
                banwordList = Resources.Load<TextAsset>(PathUtil.configPath + "/banword").text
                    .Split('\n').Select(w => w.Trim()).Where(w => w.Length > 0).ToList();
            return banwordList;
        }
    }

    public Platform GetPlatform()
    {
        return platform;
    }

    /// <summary>
    /// The store's build number once Steam has told it, else the one in DEF.
    /// </summary>
    public string GetBulidNumber()
    {
        if (SteamManager.Instance != null && !string.IsNullOrEmpty(SteamManager.Instance.BuildNumber))
            return SteamManager.Instance.BuildNumber;
        return DEF.BuildNumber;
    }

    public void SetAchievement(string key)
    {
        Debug.Log("Achievement: " + key);
        if (SteamManager.Instance != null)
            SteamManager.Instance.SetAchievement(key);
    }

    /// <summary>
    /// Every trick of the table found in this family gives the trick achievement.
    /// </summary>
    public void CheckTrickAchievement()
    {
        List<int> tricks = ReadXml.GetIDList("trick");
        if (tricks.Count > 0 && tricks.All(id => record_manager.InstanceManagerRecord.CurrentRecord.RecordTrickDictionary.ContainsKey(id)))
            SetAchievement("Trick master");
    }

    /// <summary>
    /// Starts play on the current record: a fresh running game, then the loading scene.
    /// </summary>
    public void GameBegin()
    {
        player_data.Instance = new player_data();
        record_manager.InstanceManagerRecord.save_data();
        SceneManager.LoadScene("loadingMain");
    }
}
