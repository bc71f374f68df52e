// Stand-in for Unity's engine, written for this project: what is seen and heard. Nothing is drawn
// or played; the host reads the state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;

        readonly Dictionary<string, Vector2> p_offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
            p_offsets = new Dictionary<string, Vector2>(source.p_offsets);
        }

        public Vector2 GetTextureOffset(string name) => p_offsets.TryGetValue(name, out Vector2 offset) ? offset : new Vector2(0, 0);

        public void SetTextureOffset(string name, Vector2 value) => p_offsets[name] = value;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();

        bool p_instanced;

        /// <summary>
        /// The renderer's own copy of the shared material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!p_instanced)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    p_instanced = true;
                }
                return sharedMaterial;
            }
        }

        /// <summary>
        /// Whether the main camera has the object in view.
        /// </summary>
        public bool isVisible
        {
            get
            {
                // Only the main camera and only the object's position are tested, whereas Unity
                // counts a renderer as visible when its bounds are in view of any camera, the
                // editor's scene view included.
                Camera camera = Camera.main;
                if (camera == null || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Vector3 point = camera.WorldToScreenPoint(transform.position);
                return point.z > 0 && point.x >= 0 && point.x <= camera.pixelWidth && point.y >= 0 && point.y <= camera.pixelHeight;
            }
        }
    }

    /// <summary>
    /// Plays for the clip's length in real time, as timeScale doesn't slow sound, or loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float clipLength;

        public bool loop;

        float p_startTime = -1;

        public bool isPlaying => p_startTime >= 0 && (loop || Time.realtimeSinceStartup - p_startTime < clipLength);

        public void Play() => p_startTime = Time.realtimeSinceStartup;

        public void Stop() => p_startTime = -1;
    }

    public class Camera : Behaviour
    {
        public int pixelWidth = 800;

        public int pixelHeight = 600;

        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.enabled && camera.tag == "MainCamera");

        float unitsPerPixel => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / (pixelHeight / 2f);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = 1 / (local.z * unitsPerPixel);
            return new Vector3(pixelWidth / 2f + local.x * scale, pixelHeight / 2f + local.y * scale, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            // The ray starts at the camera's position, whereas Unity's starts on the near clip
            // plane.
            Vector3 direction = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
    }
}
