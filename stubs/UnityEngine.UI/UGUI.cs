// Stand-in for Unity's uGUI (UnityEngine.UI Text and Image, CanvasGroup, RectTransformUtility): a working replacement that holds the values; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        [SerializeField] Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color { get; set; } = Color.white;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RectTransformUtility
    {
        // The scripts pass no camera (an overlay canvas, where screen pixels are world units): the
        // point is where the line along +z through the screen point meets the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f);
            Vector3 normal = rect.rotation * Vector3.back;
            float along = Vector3.Dot(Vector3.forward, normal);
            if (Mathf.Abs(along) < 1e-6f)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            worldPoint = origin + Vector3.forward * (Vector3.Dot(rect.position - origin, normal) / along);
            return true;
        }
    }
}
