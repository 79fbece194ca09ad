// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): the
// widgets keep what the game sets; the event system knows which button a touch is over.
using System.Linq;

namespace UnityEngine.UI {

    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public struct SpriteState {
        public Sprite pressedSprite;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable { }

    public class Slider : Selectable {
        public float maxValue = 1f;
        float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, 0, maxValue); } }
    }
}

namespace UnityEngine.EventSystems {

    public class EventSystem : MonoBehaviour {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        void OnEnable() { current = this; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>Whether the touch lies on an active, interactable button.</summary>
        public bool IsPointerOverGameObject(int pointerId) {
            return Input.touches.Where(t => t.fingerId == pointerId).Any(t =>
                Player.s_Objects.Any(g => g.activeInHierarchy && g.transform is RectTransform r && r.rect.Contains(t.position)
                    && g.GetComponent<UI.Button>() is UI.Button b && b.interactable));
        }
    }
}
