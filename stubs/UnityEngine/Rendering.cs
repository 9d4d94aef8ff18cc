// Stand-in for UnityEngine's Renderer, MeshRenderer, SpriteRenderer, Sprite, Texture, Texture2D, Material, Font, TextMesh, ParticleSystem (Unity engine, not available here): nothing is drawn; these only hold the settings the game gives them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material m_material;

        // Unity makes the renderer its own material on first use; here it is a fresh, empty one.
        public Material material
        {
            get
            {
                if (m_material == null)
                    m_material = new Material();
                return m_material;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.rect = rect;
            return s;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    // Shader properties by name, and the main texture.
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public void SetColor(string name, Color value) { m_colors[name] = value; }
        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public Texture mainTexture;

        public float GetFloat(string name)
        {
            float v;
            return m_floats.TryGetValue(name, out v) ? v : 0f;
        }
    }

    public class Font : Object
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public void Stop() { }
    }
}
