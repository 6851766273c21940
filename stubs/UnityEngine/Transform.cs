// Stand-in for the Unity engine's Transform, RectTransform and RectTransformUtility: position and
// rotation in a parent hierarchy (no scale). Unity can't run here; this plain replacement lets the
// game's scripts run under the small host in Lifecycle/Host.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    Vector3 _localPosition;
    Quaternion _localRotation = Quaternion.identity;
    internal Transform parentRef;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
    public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }

    public Vector3 position
    {
        get => parentRef is null ? _localPosition : parentRef.rotation * _localPosition + parentRef.position;
        set => _localPosition = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * (value - parentRef.position);
    }

    public Quaternion rotation
    {
        get => parentRef is null ? _localRotation : parentRef.rotation * _localRotation;
        set => _localRotation = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

    public Transform parent { get => parentRef; set => SetParent(value, true); }

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        var go = gameObject;
        bool was = go.activeInHierarchy;
        Vector3 pos = position;
        Quaternion rot = rotation;
        Attach(p);
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
        }
        Lifecycle.HierarchyChanged(go, was);
    }

    internal void Attach(Transform p)
    {
        parentRef?.children.Remove(this);
        parentRef = p;
        p?.children.Add(this);
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public void LookAt(Transform target) => LookAt(target.position);

    public void LookAt(Vector3 worldPosition)
    {
        var dir = worldPosition - position;
        if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir);
    }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        var t = (Transform)src;
        _localPosition = t._localPosition;
        _localRotation = t._localRotation;
    }
}

/// <summary>
/// The body is empty here, so none of the anchors, pivot or size that Unity's RectTransform carries
/// exist; only the inherited position and rotation apply.
/// </summary>
public sealed class RectTransform : Transform { }

public static class RectTransformUtility
{
    // Here: the screen point less the rect's position.
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
        // The camera argument is ignored, as is the rect's rotation, and the result is always
        // true; Unity instead projects the point through the camera onto the rect's plane and
        // returns false when that fails.
        var p = rect.position;
        localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
        return true;
    }
}
