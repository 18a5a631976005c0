// Stand-in for Unity's UnityEngine.Animation: plays the clips its prefab lists, by name, as play heads moving with game
// time (nothing is animated here). The clips come from the serialized field m_clips, "name:length,name:length" in
// seconds, e.g. the prefab setting `Animation.m_clips=open:0.5,close:0.3`; the first one is the default clip, played when
// the object goes live.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] string m_clips = "";
        List<AnimationState> m_states;
        AnimationClip m_clip;
        bool m_wasLive;

        List<AnimationState> States
        {
            get
            {
                if (m_states != null) return m_states;
                m_states = new List<AnimationState>();
                foreach (string entry in m_clips.Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries))
                {
                    string[] parts = entry.Split(':');
                    float length = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0f;
                    m_states.Add(new AnimationState(parts[0], length));
                }
                if (m_states.Count > 0) m_clip = new AnimationClip { name = m_states[0].name };
                return m_states;
            }
        }

        /// <summary>The default clip (the first listed), or null.</summary>
        public AnimationClip clip => States.Count > 0 ? m_clip : null;

        public bool isPlaying => States.Exists(s => s.enabled);

        public AnimationState this[string name] => States.Find(s => s.name == name);

        public bool Play() => clip != null && Play(clip.name);

        /// <summary>Plays the named clip from where its play head is, stopping the others; false for a clip not listed.</summary>
        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null) return false;
            foreach (AnimationState s in States)
                if (s != state) s.enabled = false;
            state.enabled = true;
            return true;
        }

        /// <summary>Plays the named clip along with the others.</summary>
        public void Blend(string name)
        {
            AnimationState state = this[name];
            if (state != null) state.enabled = true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States)
            {
                s.enabled = false;
                s.time = 0;
            }
        }

        public IEnumerator GetEnumerator() => States.GetEnumerator();

        internal override void Refresh()
        {
            bool live = m_enabled && !m_destroyed && gameObject.m_inScene && gameObject.activeInHierarchy;
            if (live && !m_wasLive) Play();
            m_wasLive = live;
        }
    }
}
