// Stand-in for Unity's UI, events, event system and scene manager, and for TextMeshPro's text
// components: they hold what the scripts set, and the host reads and drives them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum OriginHorizontal { Left, Right }

        public Sprite sprite;
        public float fillAmount = 1;
        public int fillOrigin;
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool vertical = true;
        public Vector2 velocity;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The scene's event system; the host says whether the pointer is over the GUI.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// The stub looks the event system up with FindObjectOfType on every read. Unity instead
        /// keeps the current event system in a static field that follows the enabled one.
        /// </summary>
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }

        /// <summary>
        /// The host sets Engine.PointerOverGUI and the stub answers with that flag alone. Unity
        /// asks its input module whether the pointer's last raycast hit a GUI object.
        /// </summary>
        public bool IsPointerOverGameObject() { return Engine.PointerOverGUI; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The stub drops the event system it is given. Unity keeps it on the event data for later
        /// use, such as selecting objects.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
