using System.Collections.Generic;

/// <summary>
/// Message keys that senders and listeners share; each value is its own name.
/// </summary>
public static class Message_type
{
    public const string refresh_ui_data = "refresh_ui_data";
    public const string parentdream_shake = "parentdream_shake";
    public const string close_slider_effect = "close_slider_effect";
    public const string show_plan_choose = "show_plan_choose";
}

/// <summary>
/// Delivers messages by name to the listeners registered for that name.
/// </summary>
public static class MessageCenter
{
    public delegate void delmsgdelivery(keyValueUpdate kv);

    static Dictionary<string, delmsgdelivery> listeners = new Dictionary<string, delmsgdelivery>();

    public static void AddMsgListener(string msg, delmsgdelivery handler)
    {
        if (listeners.ContainsKey(msg))
            listeners[msg] += handler;
        else
            listeners[msg] = handler;
    }

    public static void RemoveMsgListener(string msg, delmsgdelivery handler)
    {
        if (listeners.ContainsKey(msg))
            listeners[msg] -= handler;
    }

    public static void sendMessage(string msg, keyValueUpdate kv = null)
    {
        delmsgdelivery handler;
        if (listeners.TryGetValue(msg, out handler) && handler != null)
            handler(kv);
    }

    public static void ClearAllListener()
    {
        listeners.Clear();
    }
}
