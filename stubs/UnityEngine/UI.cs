// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: Graphic, Image, Text and Button
// hold their values (no drawing); a Button's onClick runs when host/ clicks it, and the
// pointer is over UI for that frame.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

        public void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public bool IsPointerOverGameObject() => Engine.pointerOverUI;
    }
}
