using System;
using System.Collections.Generic;
using TORVILOR.MODULE;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Small helpers the module's panels use on components, collections and UI rects.
/// </summary>
public static class ModuleExtensions
{
    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        T existing = component.GetComponent<T>();
        return existing != null ? existing : component.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// A null collection counts as empty.
    /// </summary>
    public static bool IsEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static bool IsNotEmpty<T>(this ICollection<T> collection)
    {
        return !collection.IsEmpty();
    }

    /// <summary>
    /// True when all four corners of the rect are on the screen, as seen by the camera (or, with no
    /// camera, as placed by an overlay canvas).
    /// </summary>
    public static bool IsFullyVisibleFrom(this RectTransform rect, Camera camera)
    {
        var corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        var screen = new Rect(0f, 0f, Screen.width, Screen.height);
        foreach (Vector3 corner in corners)
        {
            Vector3 point = camera != null ? camera.WorldToScreenPoint(corner) : corner;
            if (!screen.Contains(point))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Calls the action when a pointer is released on the object; with replace, earlier handlers
    /// are dropped first.
    /// </summary>
    public static void OnUpClick(this GameObject go, Action<GameObject, PointerEventData> action, bool replace)
    {
        EventTriggerListener listener = EventTriggerListener.Get(go);
        if (replace)
            listener.OnUp = null;
        listener.OnUp += action;
    }
}
