// Stand-in for the Unity engine's built-in components and assets: cameras, renderers, materials,
// animators, particles, audio, canvases, sprites, textures and colliders. Nothing is drawn or
// heard; each keeps the state the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine {

    public class Camera : Behaviour {
        public Color backgroundColor;
    }

    public static class RenderSettings {
        public static Color fogColor;
    }

    public class Material : Object {
        public Color color = Color.white;
    }

    public class Renderer : Component {
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Animator : Behaviour {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public bool GetBool(string name) {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour {
        public void Play() { Debug.Log("Sound: " + name + (AudioListener.volume > 0 ? "" : " (silent)")); }
    }

    public static class AudioListener {
        public static float volume = 1f;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component {
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object { }

    public enum TextureFormat { RGB24 }

    /// <summary>Holds its size only: there is no frame buffer to read.</summary>
    public class Texture2D : Object {
        public int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider {
        public Vector3 center;
        public float radius = 0.5f;
    }
}
