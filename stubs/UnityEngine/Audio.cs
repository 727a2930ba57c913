// Stand-in of the Unity engine: plain sound. Nothing is heard; PlayOneShot writes the clip and
// volume to the host's log.
using System.Globalization;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float m_length;

        public float length
        {
            get { return m_length; }
        }

        public static AudioClip Create(string pName, int pLengthSamples, int pChannels, int pFrequency, bool pStream)
        {
            AudioClip clip = new AudioClip();
            clip.name = pName;
            clip.m_length = (float)pLengthSamples / pFrequency;
            return clip;
        }
    }

    public sealed class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        private bool m_playing;
        private float m_playStart;

        // A clip that does not loop stops when its length has passed.
        public bool isPlaying
        {
            get
            {
                if (m_playing && !loop && clip != null && Time.realtimeSinceStartup - m_playStart >= clip.length)
                {
                    m_playing = false;
                }
                return m_playing;
            }
        }

        public void Play()
        {
            m_playing = true;
            m_playStart = Time.realtimeSinceStartup;
            Engine.WriteLog("Play " + (clip == null ? "null" : clip.name) + " on " + name);
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void PlayOneShot(AudioClip pClip)
        {
            PlayOneShot(pClip, 1f);
        }

        public void PlayOneShot(AudioClip pClip, float pVolumeScale)
        {
            Engine.WriteLog("PlayOneShot " + (pClip == null ? "null" : pClip.name) + " " + pVolumeScale.ToString("0.###", CultureInfo.InvariantCulture) + " on " + name);
        }
    }
}
