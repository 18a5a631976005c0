// Stand-in for Unity's UnityEngine.AnimationState: one clip's play head; it moves with game time while it plays.
namespace UnityEngine
{
    public enum WrapMode { Loop = 2 }

    public sealed class AnimationState
    {
        float m_time, m_speed = 1f;
        double m_since;   // game time at which m_time was taken
        bool m_enabled;

        internal AnimationState(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public string name { get; }
        public float length { get; }
        public WrapMode wrapMode { get; set; }

        // A clip that is not looping stops (and rewinds) when its play head passes either end.
        public bool enabled
        {
            get { Advance(); return m_enabled; }
            set { Advance(); m_enabled = value; }
        }

        public float time
        {
            get { Advance(); return m_time; }
            set { Advance(); m_time = value; }
        }

        public float speed
        {
            get => m_speed;
            set { Advance(); m_speed = value; }
        }

        void Advance()
        {
            if (m_enabled)
            {
                m_time += (float)(Time.s_time - m_since) * m_speed;
                bool past = m_speed >= 0 ? m_time >= length : m_time <= 0;
                if (past && wrapMode == WrapMode.Loop && length > 0) m_time = ((m_time % length) + length) % length;
                else if (past) { m_enabled = false; m_time = 0; }
            }
            m_since = Time.s_time;
        }
    }
}
