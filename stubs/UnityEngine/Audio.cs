// Stand-in for Unity's audio (AudioSource, AudioClip): a source keeps its settings and logs what it plays; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds of sound the clip holds (a blank clip holds none).</summary>
        public float length { get; internal set; }
    }

    public partial class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float spatialBlend;
        double playingUntil;

        /// <summary>True while a clip that was played still has sound left.</summary>
        public bool isPlaying { get { return Time.unscaledTime < playingUntil; } }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Debug.Log("AudioSource " + name + ": play one shot " + clip.name + " at volume " + volume * volumeScale);
            playingUntil = System.Math.Max(playingUntil, Time.unscaledTime + clip.length);
        }
    }
}
