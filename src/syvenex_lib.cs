using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small list and object helpers.
/// </summary>
public static class syvenex_lib
{
    static object lastPick;

    public static T randomId_inList<T>(List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// A random element other than the one picked last time, when the list has another.
    /// </summary>
    public static T GetNoRepetInList<T>(List<T> list)
    {
        T pick = randomId_inList(list);
        while (list.Count > 1 && Equals(pick, lastPick))
            pick = randomId_inList(list);
        lastPick = pick;
        return pick;
    }

    public static void clear_childs(this GameObject go)
    {
        foreach (Transform child in go.transform)
            Object.Destroy(child.gameObject);
    }
}
