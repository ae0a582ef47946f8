// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip. Nothing is heard: a source counts as playing for its clip's length of game time. Not the real engine.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float clipLength;

        // Blank clip of 0 s, as the prefab placeholders make them.
        internal AudioClip()
        {
        }

        public float length
        {
            get { return clipLength; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float time;
        public bool loop;

        // Not serialized: a copy made by Instantiate is not playing.
        [NonSerialized] bool playing;
        [NonSerialized] float endTime;

        // Playing from Play until the clip's length (from the position it started at) has passed; a looping
        // source plays until stopped. A missing or 0-s clip is never playing.
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null || clip.length <= 0f)
                {
                    return false;
                }
                return loop || Time.time < endTime;
            }
        }

        public void Play()
        {
            playing = true;
            float length = clip != null ? clip.length : 0f;
            endTime = Time.time + Mathf.Max(0f, length - time);
        }

        public void Stop()
        {
            playing = false;
            time = 0f;
        }

    }
}
