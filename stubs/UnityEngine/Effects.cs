// Stand-in for the Unity engine's visual effects (ParticleSystem, TrailRenderer). Unity can't run
// here; this plain replacement draws nothing and keeps the settings the game writes.
using System;

namespace UnityEngine;

public class ParticleSystem : Component
{
    public struct MinMaxCurve
    {
        public float constant { get; set; }
        public MinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    // The modules write through to their system, as Unity's do.
    public struct MainModule
    {
        readonly ParticleSystem ps;
        internal MainModule(ParticleSystem ps) { this.ps = ps; }
        public MinMaxCurve startSpeed { get => ps.speed; set => ps.speed = value; }
        public MinMaxCurve startLifetime { get => ps.lifetime; set => ps.lifetime = value; }
    }

    public struct EmissionModule
    {
        readonly ParticleSystem ps;
        internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
        public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value; }
    }

    MinMaxCurve speed = 5, lifetime = 5, rate = 10;

    public MainModule main => new MainModule(this);
    public EmissionModule emission => new EmissionModule(this);
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        var p = (ParticleSystem)src;
        (speed, lifetime, rate) = (p.speed, p.lifetime, p.rate);
    }
}

public class TrailRenderer : Component
{
    public bool enabled { get; set; } = true;

    internal override void CopyState(Component src, Func<Object, Object> map) => enabled = ((TrailRenderer)src).enabled;
}
