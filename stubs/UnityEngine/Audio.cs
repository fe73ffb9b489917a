// A stand-in for the Unity engine's audio: AudioClip and AudioSource. Nothing is heard: a play lasts the clip's
// length in simulated time, and each play is printed with the clip's name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> sounding = new List<AudioSource>();

        public AudioClip clip;
        public bool loop, mute;
        public bool playOnAwake = true;
        public float volume = 1f;

        bool clipPlaying;
        float clipEnd;
        List<float> oneShotEnds = new List<float>();

        public bool isPlaying { get { return (clipPlaying || oneShotEnds.Count > 0) && sounding.Contains(this); } }

        public void Play()
        {
            if (!CanPlay() || clip == null) return;
            Started(clip);
            clipPlaying = true;
            clipEnd = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            Started(clip);
            oneShotEnds.Add(Time.time + clip.length);
        }

        public void Stop() { clipPlaying = false; oneShotEnds.Clear(); sounding.Remove(this); }

        /// <summary>Plays a clip from a temporary "One shot audio" object that is destroyed when the clip ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip != null ? clip.length : 0f);
        }

        bool CanPlay()
        {
            if (enabled && gameObject != null && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void Started(AudioClip played)
        {
            Player.Print("[sound] " + played.name + (mute ? " (muted)" : ""));
            // A source not in the list plays nothing (a copy made by Instantiate may carry a play's fields).
            if (!sounding.Contains(this)) { clipPlaying = false; oneShotEnds.Clear(); sounding.Add(this); }
        }

        // Ends plays whose time ran out; a disabled or deactivated source stops, as in Unity.
        internal static void UpdateAll()
        {
            float now = Time.time + 0.00001f;
            foreach (var s in sounding.ToList())
            {
                if (s.destroyed || s.gameObject == null || !s.enabled || !s.gameObject.activeInHierarchy) s.Stop();
                if (s.clipPlaying && !s.loop && now >= s.clipEnd) s.clipPlaying = false;
                s.oneShotEnds.RemoveAll(end => now >= end);
                if (!s.clipPlaying && s.oneShotEnds.Count == 0) sounding.Remove(s);
            }
        }
    }
}
