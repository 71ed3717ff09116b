/*
 * Drives the settings panel from the title screen and from the game scene. It picks list items,
 * toggles and slider values, then checks that screen size, frame rate and volumes change at once,
 * are written to PlayerPrefs and come back after a restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The settings panel, opened from the title screen and from the game.
/// </summary>
public class SettingsTests : GameTest
{
    const string Panel = "Canvas/gatemenu/Panel_setting(Clone)";

    [Fact]
    public void Title_settings_apply_and_save_screen_frame_rate_and_volumes()
    {
        try
        {
            Run("click Canvas/gatemenu/menu/setting");
            // The title screen's panel has no back_main button, while the game's panel below does.
            Assert.Null(Find(Panel + "/back_main"));
            Run("click " + Panel + "/Resolution");
            Run("click " + Panel + "/Resolution/List/Item_0");
            Run("click " + Panel + "/Frame");
            Run("click " + Panel + "/Frame/List/Item_1");
            Run("click " + Panel + "/is_window");
            Find(Panel + "/VoiceSlider").GetComponent<Slider>().value = 0.3f;
            Find(Panel + "/BGMSlider").GetComponent<Slider>().value = 0.8f;

            // Item 0 of the resolution list is 1024x576, item 1 of the frame list is 60, and the
            // toggle turns windowed mode on.
            Assert.Equal(1024, Screen.width);
            Assert.Equal(576, Screen.height);
            Assert.False(Screen.fullScreen);
            Assert.Equal(60, Application.targetFrameRate);
            // Moving a slider changes its volume at once, with no confirm step.
            Assert.Equal(0.3f, audio_manager.InstanceAudioManager.audioSource.volume);
            Assert.Equal(0.8f, audio_manager.InstanceAudioManager.bgmSource.volume);
            Assert.Equal(1, PlayerPrefs.GetInt("Windowed"));
            Run("click " + Panel + "/close");
            Run("wait 0.1");
            Assert.Null(Find(Panel));

            Restart();
            // After Restart, the volumes and the choices shown in the panel come back from what
            // was saved.
            Assert.Equal(0.3f, audio_manager.InstanceAudioManager.audioSource.volume);
            Assert.Equal(0.8f, audio_manager.InstanceAudioManager.bgmSource.volume);
            Run("click Canvas/gatemenu/menu/setting");
            Assert.Equal("1024x576", Text(Panel + "/Resolution/Text"));
            Assert.Equal("60", Text(Panel + "/Frame/Text"));
            Assert.Equal(0.3f, Find(Panel + "/VoiceSlider").GetComponent<Slider>().value);
        }
        finally
        {
            // The screen goes back to 1920x1080 full screen and the frame rate to -1, Unity's
            // platform default, even when an assertion fails.
            Screen.SetResolution(1920, 1080, true);
            Application.targetFrameRate = -1;
        }
    }

    [Fact]
    public void Resolutions_are_listed_from_smallest_to_largest()
    {
        Run("click Canvas/gatemenu/menu/setting");
        Run("click " + Panel + "/Resolution");
        // In a list ordered smallest first, item 5 is 2048x1152. Choosing it also closes the list.
        Run("click " + Panel + "/Resolution/List/Item_5");
        Assert.Equal(2048, Screen.width);
        Assert.Equal(1152, PlayerPrefs.GetInt("ResolutionHeight"));
        Assert.Equal("2048x1152", Text(Panel + "/Resolution/Text"));
        Assert.False(Find(Panel + "/Resolution/List").activeSelf);
        Screen.SetResolution(1920, 1080, true);
    }

    [Fact]
    public void Game_settings_go_back_to_the_title_screen()
    {
        SceneManager.LoadScene("Main");
        Run("wait 0.1");
        // As the game's pause button opens it (Panel_mainMenu.SettingGameObject).
        Object.Instantiate(Resources.Load<GameObject>("UIpanel/Panel_setting_game"), Find("Canvas").transform).name = "Panel_setting";
        Run("wait 0.1");
        Find("Canvas/Panel_setting/BGMSlider").GetComponent<Slider>().value = 0.4f;
        Assert.Equal(0.4f, audio_manager.InstanceAudioManager.bgmSource.volume);
        Run("click Canvas/Panel_setting/back_main");
        Run("wait 1");
        Assert.NotNull(Find("Canvas/gatemenu/menu"));
    }

    [Fact]
    public void Build_number_is_shown_when_it_is_created()
    {
        string build = DEF.BuildNumber;
        // The build number is restored before the assertion, so the shown text must have been
        // taken when the message was sent.
        DEF.BuildNumber = "2.0.0.1";
        MessageCenter.sendMessage("CreatedBuildNumber", null);
        DEF.BuildNumber = build;
        Assert.Equal("Version: 2.0.0.1", Text("Canvas/gatemenu/Text_BuildNumber"));
    }
}
