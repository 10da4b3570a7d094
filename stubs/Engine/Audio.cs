// Stand-in for Unity's AudioSource and AudioClip. There is no sound device: a play prints a line
// with the clip's name, and a clip that does not loop plays for its length.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float m_volume = 1f;
        [NonSerialized] AudioClip playingClip;
        [NonSerialized] float endTime;

        /// Clamped to 0..1, as Unity does.
        public float volume
        {
            get { return m_volume; }
            set { m_volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return playingClip != null && playingClip == clip && (loop || Time.time < endTime); }
        }

        public void Play()
        {
            playingClip = clip;
            endTime = Time.time + (clip == null ? 0 : clip.length);
            EngineHost.Print("sound " + (clip == null ? "(none)" : clip.name) + " on " + name);
        }

        public void Stop()
        {
            playingClip = null;
        }
    }
}
