/*
 * Overlays a guide panel that catches pointer clicks and passes them on only to a listed set of
 * scene objects, so during a guide step only those targets respond. Awake turns the target names
 * into objects, and AddListener hooks the click handler onto them, or onto the panel itself when
 * no names are given. OnPointerClick forwards each click through PassEvent to the target under the
 * pointer. A target click fades the panel out and tells the guide manager to move on, using the
 * panel's own name as the step number.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Panel_GuideBase : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// These are looked up with GameObject.Find, so only targets that are active when InitButtons
    /// runs are collected, and missing ones are skipped without error.
    /// </summary>
    public string[] Name;
    List<GameObject> objects = new List<GameObject>();

    Transform oldParent;

    /// <summary>
    /// Stays false until AddListener has run, and until then PassEvent forwards nothing.
    /// </summary>
    bool areadyAdd = false;
    void Awake()
    {
        InitButtons();

    }

    void InitButtons()
    {
        objects.Clear();
        foreach (var name in Name)
        {
            var item = GameObject.Find(name);
            if (item)
            {
                objects.Add(item);
            }
        }
    }

    public void AddListener()
    {
        if (Name.Length == 0)
        {
            // Plain assignment, so any handler already on the panel is replaced rather than added
            // to.
            EventTriggerListener.Get(gameObject).onClick = OnTargetClick;
        }
        else
        {
            foreach (var item in objects)
            {
                // Rewiring after a rebuilt target must not add the handler twice to the targets that stayed.
                EventTriggerListener.Get(item).onClick -= OnTargetClick;
                EventTriggerListener.Get(item).onClick += OnTargetClick;
            }
        }
        areadyAdd = true;
    }
    void OnTargetClick(GameObject go)
    {
        CanvasGroup canvasGroup = gameObject.AddComponent<CanvasGroup>();

        var tween = canvasGroup.DOFade(0, 0.2f);

        tween.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });



        // The panel's name must parse as an integer, or int.Parse throws here.
        guide_manager.InstanceGuideManager.next_point(int.Parse(gameObject.name));
    }

    public void AddOtherListener(EventTriggerListener.VoidDelegate call)
    {
        foreach (var item in objects)
        {
            EventTriggerListener.Get(item).onClick += call;
        }
    }


    void OnDisable()
    {
        foreach (var item in objects)
        {
            if (item != null)
            {
                EventTriggerListener.Get(item).onClick -= OnTargetClick;
            }
        }
    }
    void OnDestroy()
    {
        foreach (var item in objects)
        {
            if (item != null)
            {
                EventTriggerListener.Get(item).onClick -= OnTargetClick;
            }
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
    }




    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
        where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);

        // A destroyed target compares equal to null under Unity's rules, so the names are resolved
        // again and the handlers rewired before matching.
        for (int i = 0; i < objects.Count; i++)
        {
            if (objects[i] == null)
            {
                InitButtons();
                AddListener();
                break;
            }
        }

        for (int i = 0; i < results.Count; i++)
        {
            foreach (var item in objects)
            {

                // Only the first raycast hit that is a target receives the click, and if none is a
                // target, the click stops at this panel.
                if (results[i].gameObject == item && areadyAdd == true)
                {
                    ExecuteEvents.Execute(results[i].gameObject, data, function);
                    return;
                }
            }
        }

    }
}
