// Stand-in for Unity's asset and rendering types (Sprite, Font, Texture2D, AudioClip,
// AnimationClip, RuntimeAnimatorController, Renderer, SpriteRenderer, TextMesh): blank
// placeholders that keep what the game sets on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public sealed class Font : Object
    {
    }

    public sealed class Texture2D : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A blank clip; its length is the samples over the frequency.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public sealed class AnimationClip : Object
    {
        private readonly List<AnimationEvent> events = new List<AnimationEvent>();

        /// <summary>A blank clip of the given length (a clip file would give its curves).</summary>
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }

        internal List<AnimationEvent> Events
        {
            get { return events; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class TextMesh : Component
    {
        [SerializeField] private string m_Text;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}
