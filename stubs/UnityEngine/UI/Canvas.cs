// Stand-in for UnityEngine.Canvas and CanvasGroup (engine, UI, plain): keep what they are given,
// draw nothing.
namespace UnityEngine
{
    /// <summary>The root of a UI; keeps its camera.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    /// <summary>Alpha for a UI subtree; kept, not applied.</summary>
    public class CanvasGroup : Behaviour
    {
        private float m_alpha = 1f;

        public float alpha
        {
            get { return m_alpha; }
            set { m_alpha = Mathf.Clamp01(value); }
        }
    }
}
