// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.SceneManagement
// (Unity engine): texts and images that keep their values, the event system's pointer-over-UI
// answer (fed by the host), and scene loading through builders that the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private readonly HashSet<int> pointersOverUI = new HashSet<int>();

        public static EventSystem current { get; set; }

        protected void OnEnable()
        {
            current = this;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointersOverUI.Contains(pointerId);
        }

        /// <summary>Host-facing: whether the given touch is over a UI element.</summary>
        public void SetPointerOverUI(int pointerId, bool over)
        {
            if (over) pointersOverUI.Add(pointerId);
            else pointersOverUI.Remove(pointerId);
        }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;

        /// <summary>The scene last loaded (host-facing).</summary>
        public static string activeSceneName { get; private set; }

        /// <summary>Host-facing: what building the named scene means (Unity reads a scene file).</summary>
        public static void AddSceneBuilder(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>Loads at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            Host.DestroySceneObjects();
            activeSceneName = name;
            Host.Build(builders[name]);
        }

        internal static void Reset()
        {
            pending = null;
            activeSceneName = null;
        }
    }
}
