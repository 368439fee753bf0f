// Stand-in for the Unity engine's audio, particles, line renderer and art (UnityEngine): nothing is
// heard or drawn; a source remembers what it last played, art is named blank placeholders.
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class Material
    {
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;
        /// <summary>The clip this source last played.</summary>
        public AudioClip lastPlayed { get; private set; }
        public void Play() { lastPlayed = clip; }
        public void PlayOneShot(AudioClip oneShot) { lastPlayed = oneShot; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 0.5f;
        public bool playOnAwake = true;
        double _stopAt;

        void Awake() { if (playOnAwake) Play(); }
        public void Play() { _stopAt = Player.time + duration; }
        public bool isStopped { get { return _stopAt <= Player.time; } }
    }

    public class LineRenderer : Component
    {
        Vector3[] _positions = new Vector3[2];
        [NonSerialized] readonly Material _material = new Material();
        public Material material { get { return _material; } }
        public int positionCount { get { return _positions.Length; } set { Array.Resize(ref _positions, value); } }
        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) { return _positions[index]; }
    }
}
