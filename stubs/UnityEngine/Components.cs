// Stand-in for the engine's drawing, sound, UI and 2D physics components. Drawing and sound only
// hold state, which the scripts and the example read back; CircleCollider2D feeds the plain 2D
// trigger and collision messages of Runtime.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object { public string text; }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName;
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class TextMesh : Component { public string text = ""; public Color color = Color.white; }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1;
        public MainModule main => new MainModule { system = this };
        /// <summary>
        /// Does nothing, since this system holds no particles. Unity's Clear removes every live
        /// particle.
        /// </summary>
        public void Clear() { }
        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value.color; }
            public MinMaxCurve startSize { get => system.startSize; set => system.startSize = value.constant; }
        }
        public struct MinMaxGradient { public Color color; public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c }; }
        public struct MinMaxCurve { public float constant; public static implicit operator MinMaxCurve(float f) => new MinMaxCurve { constant = f }; }
    }

    // Remembers what it last played.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying, isPaused;
        public AudioClip lastOneShot;
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
        public void Play() { isPlaying = true; isPaused = false; }
        /// <summary>
        /// The delay is ignored and play starts at once, where Unity waits the given seconds before
        /// playing.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Pause() { if (isPlaying) isPaused = true; }
        public void UnPause() { isPaused = false; }
        public void Stop() { isPlaying = false; isPaused = false; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual float WorldRadius => 0;
    }
    // The radius grows with the object's world scale.
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }
    public class Collision2D { public GameObject gameObject; }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_Fill = 1;
        public float fillAmount { get => m_Fill; set => m_Fill = Mathf.Clamp01(value); }
    }
    public class Text : Graphic { public string text = ""; }
    public class Button : Behaviour { }
}
