// Stand-in for the Unity engine (UnityEngine), not Unity itself. Rendering and audio are not rebuilt:
// drawing draws nothing, GUI elements keep what is set and hit-test their screen rectangle, the
// orthographic camera maps world and screen points, and sounds are reported by clip name.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        /// <summary>
        /// In Unity this is the scale of the "_MainTex" property, so it and
        /// SetTextureScale("_MainTex", ...) change one value; here the field and the dictionary are
        /// separate and setting one leaves the other as it was.
        /// </summary>
        public Vector2 mainTextureScale;
        internal readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        internal readonly Vector3[] points = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public class GUIElement : Behaviour
    {
        /// <summary>Pixels around the element's screen point (transform.position x screen size).</summary>
        public Rect pixelInset;

        public Rect ScreenRect
        {
            get
            {
                Vector3 p = transform.position;
                return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
            }
        }

        public bool HitTest(Vector3 screenPosition) { return ScreenRect.Contains(screenPosition); }
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
        Color m_color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public bool Tinted { get; private set; }

        public Color color { get { return m_color; } set { m_color = value; Tinted = true; } }
    }

    public class GUIText : GUIElement
    {
        public string text = string.Empty;
    }

    public enum TextAnchor { MiddleCenter, MiddleRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        public static Matrix4x4 matrix;
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;

        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
        /// <summary>
        /// Adds the text to Engine.Labels and draws nothing, unlike Unity, which renders the label.
        /// </summary>
        public static void Label(Rect position, string text) { Engine.Labels.Add(text); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                return Engine.Live().Where(g => g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public static Camera mainCamera { get { return main; } }

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 d = position - transform.position;
            return new Vector3(Vector3.Dot(d, r * Vector3.right) / UnitsPerPixel + Screen.width / 2f,
                               Vector3.Dot(d, r * Vector3.up) / UnitsPerPixel + Screen.height / 2f,
                               Vector3.Dot(d, r * Vector3.forward));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            return transform.position + r * Vector3.right * ((position.x - Screen.width / 2f) * UnitsPerPixel)
                + r * Vector3.up * ((position.y - Screen.height / 2f) * UnitsPerPixel) + r * Vector3.forward * position.z;
        }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Stays true until Stop is called; Unity clears it once a clip that does not loop has
        /// finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Sound(clip);
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { Sound(clip); }

        /// <summary>
        /// volumeScale is ignored, while Unity scales the shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { Sound(clip); }

        // Heard only while the listener is on.
        static void Sound(AudioClip clip)
        {
            if (clip != null && AudioListener.volume > 0 && !AudioListener.pause) Engine.Report("sound: " + clip.name);
        }
    }
}
