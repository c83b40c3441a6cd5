/*
 * Adds a draggable pointer to the value option. The pointer sits between two reference transforms
 * in proportion to the current value, and touches or drags inside the slider background set the
 * value from their screen position. Initialize caches the references' local positions, which
 * OnValueChanged uses to place the pointer and the label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Velberen.Plugins.Utils
{
    public class SimpleSliderOption : SimpleValueOption, IDragHandler
    {
        [SerializeField]
        private RectTransform m_pointer;
        [SerializeField]
        private RectTransform m_minValueReference;
        [SerializeField]
        private RectTransform m_maxValueReference;
        [SerializeField]
        private RectTransform m_sliderBackground;
        [SerializeField]
        private Text m_currentValueText = null;

        private float m_minX;
        private float m_maxX;
        private float m_minY;
        private float m_maxY;

        public override void Initialize(UIMainController mainController, UINavigationScreen navigationScreen, int indexOnNavigationScreen)
        {
            base.Initialize(mainController, navigationScreen, indexOnNavigationScreen);

            // Cached once, so moving the references afterwards does not change the pointer's
            // track.
            m_minX = m_minValueReference.localPosition.x;
            m_maxX = m_maxValueReference.localPosition.x;
            m_minY = m_minValueReference.localPosition.y;
            m_maxY = m_maxValueReference.localPosition.y;
            
            OnValueChanged();
        }

        /// <summary>
        /// Overrides without calling the base, so slider changes do not vibrate a controller.
        /// </summary>
        protected override void OnValueChanged()
        {
            // Both axes are mapped, so the pointer follows the straight line between the two
            // references whatever m_displacementType is.
            float x = GetCurrentValueMappedInRange(m_minX, m_maxX);
            float y = GetCurrentValueMappedInRange(m_minY, m_maxY);
            m_pointer.localPosition = new Vector2(x, y);
            // The label is CurrentValue01 times ten, rounded; for example 0.46 gives 4.6, shown as
            // 5.
            this.m_currentValueText.text = Mathf.RoundToInt(this.CurrentValue01 * 10.0f).ToString();
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            SetCurrentValue(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            SetCurrentValue(eventData);
        }

        private void SetCurrentValue(PointerEventData eventData)
        {
            // Positions outside m_sliderBackground leave the value unchanged.
            if (IntersectingWithSlider(eventData.position))
            {
                if (m_displacementType == SimpleValueOptionType.Horizontal)
                {
                    // Both references are converted to screen space with Camera.main so they
                    // compare with the pointer's position; the CurrentValue setter then clamps the
                    // result and rounds it when enabled.
                    CurrentValue = PelvaNix.MathUtils.Map(
                    eventData.position.x,
                    Camera.main.WorldToScreenPoint(m_minValueReference.position).x,
                    Camera.main.WorldToScreenPoint(m_maxValueReference.position).x,
                    m_minValue,
                    m_maxValue);
                }
                else
                {
                    CurrentValue = PelvaNix.MathUtils.Map(
                    eventData.position.y,
                    Camera.main.WorldToScreenPoint(m_minValueReference.position).y,
                    Camera.main.WorldToScreenPoint(m_maxValueReference.position).y,
                    m_minValue,
                    m_maxValue);
                }
            }
        }

        private bool IntersectingWithSlider(Vector2 pointerPosition)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(m_sliderBackground, pointerPosition, Camera.main);
        }
    }
}
