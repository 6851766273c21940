// Stand-in for the Unity engine's physics and camera: colliders taken as axis-aligned boxes, ray
// and sphere casts against them, rigidbodies that fall with gravity (no collisions), and a
// pinhole camera on a 1280x720 screen. Unity can't run here; this plain replacement lets the
// game's aiming and hit tests run under a small host.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Raycast and SphereCastAll both go through Cast, which tests each collider's box with the slab
/// test in Slab; Raycast keeps the nearest hit and SphereCastAll returns every hit.
/// </summary>
public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

public struct RaycastHit
{
    public Vector3 point { get; internal set; }
    public float distance { get; internal set; }
    public Collider collider { get; internal set; }
    public Transform transform => collider?.transform;
}

public abstract class Collider : Component
{
    public bool enabled { get; set; } = true;
    internal abstract Vector3 Center { get; }
    internal abstract Vector3 HalfSize { get; }
}

public class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;
    internal override Vector3 Center => center;
    internal override Vector3 HalfSize => size / 2;

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        var b = (BoxCollider)src;
        (enabled, center, size) = (b.enabled, b.center, b.size);
    }
}

// Along y: 2 * radius across, max(height, 2 * radius) high.
public class CapsuleCollider : Collider
{
    public Vector3 center { get; set; }
    public float radius { get; set; } = 0.5f;
    public float height { get; set; } = 2f;
    internal override Vector3 Center => center;
    internal override Vector3 HalfSize => new Vector3(radius, Math.Max(height, 2 * radius) / 2, radius);

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        var c = (CapsuleCollider)src;
        (enabled, center, radius, height) = (c.enabled, c.center, c.radius, c.height);
    }
}

public enum ForceMode { Force = 0, Impulse = 1 }

public class Rigidbody : Component
{
    public Vector3 velocity { get; set; }
    public float mass { get; set; } = 1f;
    public bool useGravity { get; set; } = true;

    /// <summary>
    /// ForceMode.Force here adds force / mass times the current frame's Time.deltaTime at once,
    /// whereas Unity applies it at the next physics step over the fixed timestep.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
        velocity += mode == ForceMode.Impulse ? force / mass : force / mass * Time.deltaTime;

    internal void Move(float dt)
    {
        if (useGravity) velocity += new Vector3(0, -9.81f * dt, 0);
        transform.position += velocity * dt;
    }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        var r = (Rigidbody)src;
        (mass, useGravity) = (r.mass, r.useGravity);
    }
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
        Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

    // The nearest hit; a ray that starts inside a box hits it at distance 0.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        // Unity does not report a collider whose inside the ray starts from, while this stub
        // returns it as a hit at distance 0.
        hitInfo = default;
        bool any = false;
        foreach (var hit in Cast(ray, 0, maxDistance, layerMask))
            if (!any || hit.distance < hitInfo.distance)
            {
                hitInfo = hit;
                any = true;
            }
        return any;
    }

    public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) =>
        Cast(new Ray(origin, direction), radius, maxDistance, layerMask).ToArray();

    // Enabled colliders of live scene objects active in hierarchy, on a layer in the mask; each
    // box grown by radius.
    static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
    {
        var hits = new List<RaycastHit>();
        foreach (var c in Host.components.ToArray())
        {
            if (!(c is Collider col) || col.destroyed || !col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0
                || !col.gameObject.activeInHierarchy) continue;
            // The box takes neither the transform's rotation nor its scale, unlike Unity
            // colliders, which turn and scale with their transform.
            var centre = col.transform.position + col.Center;
            var half = col.HalfSize + Vector3.one * radius;
            if (Slab(ray, centre - half, centre + half, maxDistance, out float t))
                hits.Add(new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = col });
        }
        return hits;
    }

    static bool Slab(Ray ray, Vector3 lo, Vector3 hi, float maxDistance, out float t)
    {
        double near = 0, far = maxDistance;
        t = 0;
        for (int i = 0; i < 3; i++)
        {
            double o = ray.origin[i], d = ray.direction[i];
            if (Math.Abs(d) < 1e-12)
            {
                if (o < lo[i] || o > hi[i]) return false;
                continue;
            }
            double t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            if (near > far) return false;
        }
        t = (float)near;
        return true;
    }
}

public class Camera : Behaviour
{
    public float fieldOfView { get; set; } = 60f; // vertical, degrees

    // The first enabled camera, active in a scene, tagged MainCamera.
    public static Camera main
    {
        get
        {
            foreach (var c in Host.components)
                if (c is Camera cam && !cam.destroyed && cam.isActiveAndEnabled && cam.gameObject.tag == "MainCamera") return cam;
            return null;
        }
    }

    float focal => Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

    // Pixels from the bottom left; z is the depth along the camera's forward.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float z = Math.Abs(p.z) < 1e-6f ? 1e-6f : p.z;
        return new Vector3(Screen.width / 2f + p.x / z * focal, Screen.height / 2f + p.y / z * focal, p.z);
    }

    public Ray ScreenPointToRay(Vector3 position)
    {
        var dir = new Vector3((position.x - Screen.width / 2f) / focal, (position.y - Screen.height / 2f) / focal, 1);
        return new Ray(transform.position, transform.rotation * dir);
    }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        fieldOfView = ((Camera)src).fieldOfView;
    }
}
