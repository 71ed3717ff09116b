/*
 * Checks the title screen news popup. A popup instance is already present at start, and the menu's
 * Announcement button opens a second one, looked up under the #2 path. That popup must be fully
 * faded in, with two rows from the table and no title on the second row, and its Comfirm button
 * destroys it. A live wegame component changes the second row's text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The news popup of the title screen.
/// </summary>
public class AnnouncementTests : GameTest
{
    const string Panel = "Canvas/gatemenu/Panel_Announcement(Clone)#2";

    Transform Row(int i)
    {
        return Find(Panel + "/Bg/Scroll View/Viewport/List").transform.GetChild(i);
    }

    [Fact]
    public void News_lists_the_table_and_closes()
    {
        Assert.NotNull(Find("Canvas/gatemenu/Panel_Announcement(Clone)"));
        Run("click Canvas/gatemenu/menu/Announcement");
        Run("wait 0.1");
        Assert.Equal(1f, Find(Panel).GetComponent<CanvasGroup>().alpha);
        Assert.Equal(2, Find(Panel + "/Bg/Scroll View/Viewport/List").transform.childCount);
        Assert.Equal("New version", Row(0).Find("Title").GetComponent<Text>().text);
        Assert.StartsWith("Version " + DEF.BuildNumber + " is out: the settings", Row(0).Find("Detail").GetComponent<Text>().text);
        Assert.False(Row(1).Find("Title").gameObject.activeSelf);
        Run("click " + Panel + "/Comfirm");
        Run("wait 0.1");
        Assert.Null(Find(Panel));
    }

    [Fact]
    public void News_on_WeGame_shows_the_second_text()
    {
        // A wegame component only has to exist before the click, and the text is checked without
        // waiting.
        new GameObject("wegame").AddComponent<wegame>();
        Run("click Canvas/gatemenu/menu/Announcement");
        Assert.Equal("Thank you for playing on WeGame!", Row(1).Find("Detail").GetComponent<Text>().text);
    }
}
