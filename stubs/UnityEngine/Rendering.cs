// Stand-in for the Unity engine: renderers, materials, textures, lights, cameras and quality and audio
// settings. Nothing is drawn or heard; each is a stored value.
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum LightShadows { None, Hard, Soft }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Material is a plain field here, so renderers given the same Material share it; Unity's
        /// material getter gives each renderer its own copy.
        /// </summary>
        public Material material = new Material();

        internal override Component CloneFor(GameObject owner)
        {
            Renderer clone = (Renderer)base.CloneFor(owner);
            clone.material = new Material(material);
            return clone;
        }
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

        internal override Component CloneFor(GameObject owner)
        {
            LineRenderer clone = (LineRenderer)base.CloneFor(owner);
            clone.positions = (Vector3[])positions.Clone();
            return clone;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }

    public class Light : Behaviour
    {
        public float shadowStrength = 1;
        public LightShadows shadows;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
            }
        }

        /// <summary>Casts from the camera through that point of the screen.</summary>
        public Ray ScreenPointToRay(Vector3 point)
        {
            float tan = (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            Vector3 through = new Vector3((point.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height,
                (point.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * through);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
        public static float shadowDistance;
        public static AnisotropicFiltering anisotropicFiltering;
        public static int antiAliasing;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
