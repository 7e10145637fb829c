// Stand-in for Unity's Camera, Renderer, MeshRenderer, SpriteRenderer and Handheld: a plain stand-in that holds their state, with a plain perspective projection and no rendering.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject tagged = GameObject.FindGameObjectWithTag("MainCamera");
                return tagged != null ? tagged.GetComponent<Camera>() : null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth
        {
            get { return (int)(rect.width * Screen.width); }
        }

        public int pixelHeight
        {
            get { return (int)(rect.height * Screen.height); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            float x = rect.x * Screen.width + (local.x / halfWidth * 0.5f + 0.5f) * pixelWidth;
            float y = rect.y * Screen.height + (local.y / halfHeight * 0.5f + 0.5f) * pixelHeight;
            return new Vector3(x, y, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }

        /// <summary>
        /// A plain Renderer and a MeshRenderer give a zero-size box at the transform's position,
        /// while Unity's MeshRenderer bounds enclose its mesh.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }

        public override Bounds bounds
        {
            get
            {
                if (sprite == null)
                {
                    return base.bounds;
                }
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(sprite.rect.width / 100f * Mathf.Abs(scale.x), sprite.rect.height / 100f * Mathf.Abs(scale.y), 0f));
            }
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs a line; Unity vibrates the device.
        /// </summary>
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }
}
