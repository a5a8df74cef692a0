// Stand-in for UnityEngine.Canvas, CanvasGroup, RenderMode and UnityEngine.UI.GraphicRaycaster: nothing is drawn.
// A root screen-space canvas covers the screen: its rectangle is the screen, so world coordinates are screen pixels.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Stores canvas settings and draws nothing. A root canvas that is not in world space is given
    /// the screen's size, a centred pivot and scale one only on Awake or when renderMode is set.
    /// Unity keeps driving that rectangle as the screen changes.
    /// </summary>
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; Drive(); } }

        public Camera worldCamera { get; set; }

        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        private bool IsRoot { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }

        internal override void Receive(Message message, object argument)
        {
            if (message == Message.Awake) Drive();
        }

        private void Drive()
        {
            var rt = transform as RectTransform;
            if (rt == null || m_RenderMode == RenderMode.WorldSpace || !IsRoot) return;
            rt.m_AnchorMin = rt.m_AnchorMax = Vector2.zero;
            rt.m_Pivot = new Vector2(0.5f, 0.5f);
            rt.m_SizeDelta = new Vector2(Screen.width, Screen.height);
            rt.m_LocalScale = Vector3.one;
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        // The sorting order a graphic is drawn with: that of its nearest root or override-sorting canvas.
        internal static int OrderOf(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && (c.m_OverrideSorting || c.IsRoot)) return c.m_SortingOrder;
            }
            return 0;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour { }
}
