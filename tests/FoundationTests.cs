/*
 * Checks the parts of the game that need no save: the message feed keeps only its newest lines,
 * the outline effects multiply the text mesh, the title controller loads the loading scene, the
 * opening notice fades out, and the eye-opening transition either runs through or is skipped with
 * Escape.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The pieces that run on the stand-ins alone: the message feed, the outline effects, the scene
/// change and the opening panels.
/// </summary>
public class FoundationTests : GameTest
{
    [Fact]
    public void Message_feed_keeps_the_newest_ten_lines()
    {
        emailbox box = new GameObject("emailbox").AddComponent<emailbox>();
        box.PrefabEmail = Resources.Load<GameObject>("UI/Main_ui/email");
        // A frame is run after creating the box and after each add, so any deferred removal has
        // happened before the children are counted.
        EngineLoop.Frame();
        for (int i = 1; i <= 15; i++)
        {
            box.Addemail("mail " + i);
            EngineLoop.Frame();
        }
        Assert.Equal(10, box.transform.childCount);
        Assert.Equal("mail 6", box.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("mail 15", box.transform.GetChild(9).GetComponent<Text>().text);
    }

    static int VerticesAfter<T>() where T : ModifiedShadow
    {
        T effect = new GameObject("label").AddComponent<Text>().gameObject.AddComponent<T>();
        var vh = new VertexHelper(Enumerable.Range(0, 6).Select(i => new UIVertex { position = new Vector3(i, 0, 0) }).ToList());
        effect.ModifyMesh(vh);
        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);
        // The last vertex is still at x = 5, so the untouched original vertices end the stream
        // after the added copies.
        Assert.Equal(new Vector3(5, 0, 0), verts.Last().position);
        return verts.Count;
    }

    [Fact]
    public void Outline_effects_add_copies_of_the_text_vertices()
    {
        // Outline8 returns nine times the six input vertices (eight copies plus the original) and
        // CircleOutline eleven times (ten copies plus the original).
        Assert.Equal(6 * 9, VerticesAfter<Outline8>());
        Assert.Equal(6 * 11, VerticesAfter<CircleOutline>());
    }

    [Fact]
    public void Main_controller_loads_the_loading_scene()
    {
        Run("call main_controller main_controller.loadscene");
        Assert.Null(Find("Canvas/gatemenu"));
        Assert.NotNull(Find("Canvas/Slider_loading"));
    }

    [Fact]
    public void Opening_notice_fades_and_closes()
    {
        Run("click Canvas/panel_open/gonggao");
        Run("wait 1");
        Assert.NotNull(Find("Canvas/panel_open"));
        // The notice is still there 1 s after the click and is gone by 2.5 s.
        Run("wait 1.5");
        Assert.Null(Find("Canvas/panel_open"));
    }

    [Fact]
    public void Eye_opening_plays_on_and_escape_skips_it()
    {
        Transform canvas = Find("Canvas").transform;
        Object.Instantiate(Resources.Load<GameObject>("UI/transition/Panel_transition_openeye"), canvas);
        Run("wait 7.5");
        Assert.Null(Find("Canvas/Panel_transition_openeye(Clone)"));
        Assert.NotNull(Find("Canvas/Panel_transition_yiyuanchusheng(Clone)"));

        Object.Instantiate(Resources.Load<GameObject>("UI/transition/Panel_transition_openeye"), canvas);
        Run("wait 1");
        Run("key Escape");
        Run("wait 0.1");
        Assert.Null(Find("Canvas/Panel_transition_openeye(Clone)"));
    }
}
