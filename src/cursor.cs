/*
 * Keeps a static reference to itself and switches the hardware cursor between five assigned
 * textures, each with its hotspot at the texture's top-left corner. Every frame it shows the
 * attack texture when the left mouse button goes down and restores the normal one when it is
 * released.
 */
using UnityEngine;

public class cursor : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so Instance is null until then.
    /// </summary>
    private static cursor _instance;
    public static cursor Instance {
        get { return _instance; }
    } 
    public Texture2D normalCursor;//原始场景鼠标,defalut
    public Texture2D npcCursor;//与npc交互鼠标
    public Texture2D attackCursor;//攻击鼠标
    public Texture2D pickCursor;//拾取鼠
    public Texture2D aimCursor;//打击

    // Start is called before the first frame update
    void Start()
    {
        _instance = this;
    }

    public void SetCursorNormal()
    {
        Cursor.SetCursor(normalCursor, Vector2.zero, CursorMode.Auto);
    }
    public void SetCursorAim()
    {
        Cursor.SetCursor(aimCursor, Vector2.zero, CursorMode.Auto);
    }
    public void SetCursorNpc()
    {
        Cursor.SetCursor(npcCursor, Vector2.zero, CursorMode.Auto);
    }
    public void SetCursorAtk()
    {
        Cursor.SetCursor(attackCursor, Vector2.zero, CursorMode.Auto);
    }
    public void SetCursorPick()
    {
        Cursor.SetCursor(pickCursor, Vector2.zero, CursorMode.Auto);
    }

    // Update is called once per frame
    void Update()
    {
        // Button-down and button-up are checked separately, so a press and a release in the same
        // frame end on the normal cursor.
        if (Input.GetMouseButtonDown(0))
        {
            
            SetCursorAtk();//按下时为攻击光标
            Cursor.SetCursor(attackCursor, Vector2.zero, CursorMode.Auto);
        }
        if (Input.GetMouseButtonUp(0))
        {
            SetCursorNormal();//释放时为正常光标
        }
    }
}
