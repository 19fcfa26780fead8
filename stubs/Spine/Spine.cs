// Stand-in for the Spine runtime (spine-csharp and spine-unity): skeleton data with animation
// names and durations, an AnimationState whose tracks advance with scaled time and report the
// completion of non-looping animations, and slot attachments.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; private set; }
    }

    public class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            return Animations.FirstOrDefault(a => a.Name == animationName);
        }
    }

    public class TrackEntry
    {
        internal bool completed;

        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        public float TrackTime { get; set; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly SkeletonData data;
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = data.FindAnimation(animationName);
            if (animation == null) throw new System.ArgumentException("Animation not found: " + animationName);
            var entry = new TrackEntry { Animation = animation, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            tracks.Remove(trackIndex);
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        public void Update(float delta)
        {
            foreach (var entry in tracks.Values.ToList())
            {
                entry.TrackTime += delta;
                // Complete fires only once, for a non-looping track; in Spine it also fires at the
                // end of each loop of a looping animation.
                if (!entry.Loop && !entry.completed && entry.TrackTime >= entry.Animation.Duration)
                {
                    entry.completed = true;
                    Complete?.Invoke(entry);
                }
            }
        }
    }

    public class Skeleton
    {
        private readonly Dictionary<string, string> attachments = new Dictionary<string, string>();

        public void SetAttachment(string slotName, string attachmentName)
        {
            attachments[slotName] = attachmentName;
        }

        /// <summary>The attachment name shown in a slot, or null (the slot's Attachment in Spine).</summary>
        public string GetSlotAttachmentName(string slotName)
        {
            return attachments.TryGetValue(slotName, out var name) ? name : null;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        [SerializeField] private SkeletonData data;

        public SkeletonDataAsset(SkeletonData data)
        {
            this.data = data;
        }

        /// <summary>
        /// quiet is ignored and the data given to the constructor comes back; in spine-unity it
        /// only keeps load errors from being logged.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            return data;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;
        public AnimationState state;
        private bool valid;

        public void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = skeletonDataAsset != null;
            skeleton = valid ? new Skeleton() : null;
            state = valid ? new AnimationState(skeletonDataAsset.GetSkeletonData(false)) : null;
        }

        private void Awake()
        {
            Initialize(false);
        }

        /// <summary>The animation on track 0; setting it plays that animation looping, null clears it.</summary>
        public string AnimationName
        {
            get
            {
                var entry = state == null ? null : state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (state == null || value == AnimationName) return;
                // A set name always loops here, while spine-unity passes the component's loop
                // field.
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, true);
            }
        }

        private void Update()
        {
            if (state != null) state.Update(Time.deltaTime);
        }
    }
}
