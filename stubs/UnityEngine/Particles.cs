// Stand-in for Unity's engine (UnityEngine): ParticleSystem. No particles are drawn; a system
// keeps whether it plays, its time and the module settings the scripts set. Its art is missing:
// a blank system plays once for 1 s, as a blank clip does, and is alive while it plays.
namespace UnityEngine
{
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
        }

        /// <summary>A view of the system's settings: assigning through a copy changes the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public ParticleSystemScalingMode scalingMode { get => m_System.m_ScalingMode; set => m_System.m_ScalingMode = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get => m_System.m_Emission; set => m_System.m_Emission = value; }
        }

        MinMaxGradient m_StartColor = new MinMaxGradient { colorMin = Color.white, colorMax = Color.white };
        ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        const float Duration = 1f;
        bool m_Emission = true;
        bool m_Playing, m_Alive;
        float m_Time;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool isPlaying => m_Playing;

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (!ps.m_Playing && !ps.m_Alive) ps.m_Time = 0f;
                ps.m_Playing = ps.m_Alive = true;
            }
        }
        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) ps.m_Playing = ps.m_Alive = false;
        }
        /// <summary>Runs the system on to t seconds (from the start when restart is set) and pauses it there.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.m_Time = restart ? t : ps.m_Time + t;
                ps.m_Playing = false;
                ps.m_Alive = ps.m_Time < Duration;
            }
        }
        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Systems(withChildren)) if (ps.m_Alive) return true;
            return false;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        void Update()
        {
            if (!m_Playing) return;
            m_Time += Time.deltaTime;
            if (m_Time >= Duration) m_Playing = m_Alive = false;
        }
    }
}
