// Stand-in for Unity Standard Assets' CrossPlatformInput: virtual axes and the on-screen Joystick that drives them from pointer events.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // A registered virtual axis wins; otherwise the engine's own input axis is read.
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : Input.GetAxis(name);

        internal static void SetAxis(string name, float value) => axes[name] = value;
        internal static void RemoveAxis(string name) => axes.Remove(name);
    }

    // Dragging moves the knob up to MovementRange pixels from its start and sets the axes to offset / range.
    public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public enum AxisOption { Both, OnlyHorizontal, OnlyVertical }

        public int MovementRange = 100;
        public AxisOption axesToUse = AxisOption.Both;
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";
        [SerializeField] Vector3 m_StartPos;

        bool UseX => axesToUse != AxisOption.OnlyVertical;
        bool UseY => axesToUse != AxisOption.OnlyHorizontal;

        void OnEnable()
        {
            m_StartPos = transform.position;
            SetAxes(0f, 0f);
        }

        void OnDisable()
        {
            if (UseX) CrossPlatformInputManager.RemoveAxis(horizontalAxisName);
            if (UseY) CrossPlatformInputManager.RemoveAxis(verticalAxisName);
        }

        public void RefreshStartPos() => m_StartPos = transform.position;

        void SetAxes(float x, float y)
        {
            if (UseX) CrossPlatformInputManager.SetAxis(horizontalAxisName, x);
            if (UseY) CrossPlatformInputManager.SetAxis(verticalAxisName, y);
        }

        public void OnDrag(PointerEventData data)
        {
            float dx = UseX ? data.position.x - m_StartPos.x : 0f;
            float dy = UseY ? data.position.y - m_StartPos.y : 0f;
            float len = (float)System.Math.Sqrt(dx * dx + dy * dy);
            if (len > MovementRange) { dx *= MovementRange / len; dy *= MovementRange / len; }
            transform.position = new Vector3(m_StartPos.x + dx, m_StartPos.y + dy, m_StartPos.z);
            SetAxes(dx / MovementRange, dy / MovementRange);
        }

        // A press already places the knob under the pointer.
        public void OnPointerDown(PointerEventData data) => OnDrag(data);

        public void OnPointerUp(PointerEventData data)
        {
            transform.position = m_StartPos;
            SetAxes(0f, 0f);
        }
    }
}
