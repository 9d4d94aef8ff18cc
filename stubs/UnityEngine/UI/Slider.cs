// Stand-in for UnityEngine.UI.Slider (Unity engine, not available here): a value in 0..1; a change runs onValueChanged. A drag moves the
// handle with the finger, the slider's width being the whole range (screen units taken as canvas units).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        private float m_PressValue;

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Max(0f, Mathf.Min(1f, value));
                if (v == m_Value)
                    return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            m_PressValue = m_Value;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;
            value = m_PressValue + (eventData.position.x - eventData.pressPosition.x) / ((RectTransform)transform).rect.width;
        }
    }
}
