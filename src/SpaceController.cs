/*
 * Picks what the space key does each frame through a singleton created on first use. An action set
 * with SetActionOnly wins; otherwise the most recently added action in the list runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The space key: it runs the action set only, when there is one, else the newest action set.
/// </summary>
public class SpaceController : MonoBehaviour
{
    public delegate void SpaceAction();

    static SpaceController controller;

    public static SpaceController Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed controller as null, so the
            // next access makes a new one.
            if (controller == null)
                controller = new GameObject("SpaceController").AddComponent<SpaceController>();
            return controller;
        }
    }

    List<SpaceAction> actions = new List<SpaceAction>();
    SpaceAction onlyAction;

    public void SetAction(SpaceAction action)
    {
        actions.Add(action);
    }

    public void DeleteAction(SpaceAction action)
    {
        // Remove takes out only the first equal delegate, so an action added twice stays in the
        // list once.
        actions.Remove(action);
    }

    public void SetActionOnly(SpaceAction action)
    {
        onlyAction = action;
    }

    public void ClearActionnOnly()
    {
        onlyAction = null;
    }

    /// <summary>
    /// Only one action runs per press. Earlier entries in the list run again only once the later
    /// ones are deleted.
    /// </summary>
    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Space))
            return;
        if (onlyAction != null)
            onlyAction();
        else if (actions.Count > 0)
            actions[actions.Count - 1]();
    }
}
