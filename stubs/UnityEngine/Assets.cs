// Stand-in for Unity's assets and engine components (Texture, Sprite, Material, Renderer, Animator,
// AudioSource, Camera). There is no renderer, sound device or animation system here: art is a blank
// placeholder that carries a name, and an Animator plays a clip of a set length, then sends its events.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture(string name)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
            texture = new Texture(name);
        }

        public Texture texture { get; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name)
        {
            this.name = name;
        }

        internal Material(Material source) : this(source.name + " (Instance)")
        {
            mainTexture = source.mainTexture;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        public Texture mainTexture { get; set; }

        public void SetColor(string propertyName, Color color)
        {
            colors[propertyName] = color;
        }
    }

    public class Renderer : Component
    {
        Material shared = new Material("Default-Material");
        bool isInstanced;

        public bool enabled { get; set; } = true;

        /// <summary>
        /// As in Unity, the first read gives this renderer its own copy of the material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!isInstanced)
                {
                    shared = new Material(shared);
                    isInstanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                isInstanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Every trigger plays the one clip: after clipLength seconds of game time the Animator calls each
    /// of clipEvents on the behaviours of its GameObject, as a clip's animation events do.
    /// </summary>
    public class Animator : Behaviour
    {
        public float clipLength = 0.5f;
        public string[] clipEvents = new string[0];

        internal float remaining = -1;

        public void SetTrigger(string name)
        {
            remaining = clipLength;
        }
    }

    /// <summary>
    /// There is no sound device here: Play writes to the log.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void Play()
        {
            Debug.Log("AudioSource: " + gameObject.name + " plays");
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera tagged MainCamera; the scenes here have none, as nothing renders.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Host.Components<Camera>())
                {
                    if (camera.gameObject.tag == "MainCamera") return camera;
                }
                return null;
            }
        }
    }
}
