// Stand-in for UnityEngine's Animation, audio, ParticleSystem, Graphics and GUI (the Unity engine is not here): silent and undrawn, state kept.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        /// <summary>
        /// Always returns true and plays nothing, whereas Unity's Animation.Play returns false when
        /// the named animation cannot be played.
        /// </summary>
        public bool Play(string animation) { return true; }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Loop;
        private float m_Volume = 1f;
        private bool m_PlayOnAwake = true;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public void Play() { }
        public void Pause() { }
        public void UnPause() { }
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private bool m_PlayOnAwake = true;

        public MainModule main { get { return new MainModule(this); } }
        public void Play() { }

        // A handle onto the system, as in Unity: setting a copy's values changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// No pixels are copied; Unity renders source into dest through its default material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
    }
}
