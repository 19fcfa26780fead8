// Stand-in for Unity's Animation (legacy), AnimationState, Animator and AudioSource: named clips
// with a length play for that long in scaled time and call their animation events by name;
// an AudioSource plays for its clip's length in unscaled time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal float lastTime;
        internal bool playing;

        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float time { get; set; }
        public float length { get { return clip.length; } }
    }

    public sealed class Animation : Behaviour, IEngineUpdate
    {
        [SerializeField] private AnimationClip m_Clip;
        [SerializeField] private List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] private List<string> m_Names = new List<string>();
        private List<AnimationState> states;

        private List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++)
                    {
                        states.Add(new AnimationState { clip = m_Clips[i], name = m_Names[i] });
                    }
                }
                return states;
            }
        }

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool isPlaying
        {
            get { return States.Any(s => s.playing); }
        }

        public AnimationState this[string name]
        {
            get { return States.FirstOrDefault(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Clips.Add(clip);
            m_Names.Add(newName);
            States.Add(new AnimationState { clip = clip, name = newName });
        }

        public bool Play()
        {
            var state = States.FirstOrDefault(s => s.clip == m_Clip) ?? (m_Clip == null ? null : this[m_Clip.name]);
            return Play(state);
        }

        public bool Play(string animation)
        {
            return Play(this[animation]);
        }

        private bool Play(AnimationState state)
        {
            if (state == null) return false;
            foreach (var s in States) s.playing = false;
            state.time = 0;
            state.lastTime = -1;
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (var s in States)
            {
                s.playing = false;
                s.time = 0;
            }
        }

        /// <summary>Would apply the current pose at once; placeholder art has no pose.</summary>
        public void Sample()
        {
        }

        void IEngineUpdate.EngineUpdate()
        {
            foreach (var s in States.Where(s => s.playing).ToList())
            {
                s.time += Time.deltaTime;
                foreach (var e in s.clip.Events.Where(e => e.time > s.lastTime && e.time <= s.time).ToList())
                {
                    SendMessage(e.functionName);
                }
                s.lastTime = s.time;
                // A state always stops at its clip's length; in Unity a clip with a looping wrap
                // mode keeps playing.
                if (s.time >= s.clip.length) s.playing = false;
            }
        }
    }

    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }

    /// <summary>Records the controller, update mode and state it is told to play.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }

        /// <summary>The state last passed to Play (host-facing, to show what plays).</summary>
        public string playingState { get; private set; }

        public void Play(string stateName)
        {
            // Only records the name; unlike Unity's Animator, no state is entered or animated.
            playingState = stateName;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        private bool playing;
        private float startTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume { get; set; } = 1;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                return playing && m_Clip != null && enabled && gameObject.activeInHierarchy &&
                       (loop || Time.unscaledTime - startTime < m_Clip.length);
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
