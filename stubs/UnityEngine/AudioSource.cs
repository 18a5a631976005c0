// Stand-in for Unity's UnityEngine.AudioSource: state only; a clip "plays" for its length (or until stopped when looping).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_playing;
        double m_startTime;

        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public int priority { get; set; } = 128;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool mute { get; set; }

        /// <summary>
        /// Pitch is ignored in timing the end, unlike Unity, where pitch changes playback speed.
        /// </summary>
        public bool isPlaying => m_playing && clip != null && (loop || Time.s_time < m_startTime + clip.length);

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.s_time;
        }

        public void Stop() => m_playing = false;
    }
}
