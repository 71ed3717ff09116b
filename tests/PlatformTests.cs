/*
 * Checks the per-platform check of a new save's name and the startup analytics event. NameAccepted
 * switches the platform, types a name into the restart panel and counts the name as accepted when
 * the panel closes.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Platform services: the banned-word check of new names per store, and analytics.
/// </summary>
public class PlatformTests : GameTest
{
    const string Naming = "Canvas/gatemenu/Panel_restart(Clone)";

    bool NameAccepted(Platform platform, string name)
    {
        global_data.InstanceGlobalData.platform = platform;
        try
        {
            // A rejected name leaves the panel open, so the next call reuses it instead of opening
            // another.
            if (Find(Naming) == null)
                Run("call Canvas/gatemenu gatemenu.open_restart");
            Run("type " + Naming + "/Panel/InputField/Text " + name);
            Run("call " + Naming + " Panel_restart.restart");
            return Find(Naming) == null;
        }
        finally
        {
            // The platform is set back to Steam even when a step throws, so later tests start on
            // Steam again.
            global_data.InstanceGlobalData.platform = Platform.Steam;
        }
    }

    [Fact]
    public void Other_platforms_accept_every_name()
    {
        Assert.True(NameAccepted(Platform.Other, "a stupid name"));
    }

    [Fact]
    public void WeGame_without_its_client_checks_the_local_list()
    {
        new GameObject("wegame").AddComponent<wegame>();
        Assert.False(NameAccepted(Platform.weGame, "a stupid name"));
        Assert.Contains("RailUtils初始化失败", Log);
        Assert.True(NameAccepted(Platform.weGame, "Smith"));
    }

    [Fact]
    public void Start_sends_the_startup_design_event_without_steam()
    {
        Assert.Contains("[GameAnalytics stand-in] design StartUP:steam", Log);
        Assert.NotNull(SteamManager.Instance);
        Assert.Equal("Version: " + DEF.BuildNumber, Find("Canvas/gatemenu/Text_BuildNumber").GetComponent<UnityEngine.UI.Text>().text);
    }
}
