// Stand-in for Unity's UnityEngine.EventSystems EventSystem and UnityEngine.Events: a plain stand-in; nothing is drawn, so the pointer is never over a UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_Current;

        // The scene's event system, or one made when the scene has none.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_Current;
            }
        }

        void OnEnable()
        {
            s_Current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
