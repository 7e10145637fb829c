// Stand-in for Unity's asset types (Texture, Texture2D, Sprite, Material, Shader, Mesh, AudioClip, AudioMixer): a working replacement that holds their values.
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            Shader shader;
            // An unknown name still gives a new Shader here, and every later call with that name
            // returns the same one, unlike Unity, where Shader.Find returns null for a shader it
            // cannot find.
            if (!found.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                found[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        // Immutable, so a copy made by Instantiate never shares later changes with its original.
        private ImmutableDictionary<string, float> floats = ImmutableDictionary<string, float>.Empty;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value)
        {
            floats = floats.SetItem(name, value);
        }

        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
