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

    // Dragging moves the knob up to MovementRange pixels from its start and sets the Horizontal and Vertical axes to offset / range.
    public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        const int MovementRange = 100;
        Vector3 startPos;

        void OnEnable()
        {
            startPos = transform.position;
            SetAxes(0f, 0f);
        }

        void OnDisable()
        {
            CrossPlatformInputManager.RemoveAxis("Horizontal");
            CrossPlatformInputManager.RemoveAxis("Vertical");
        }

        public void RefreshStartPos() => startPos = transform.position;

        void SetAxes(float x, float y)
        {
            CrossPlatformInputManager.SetAxis("Horizontal", x);
            CrossPlatformInputManager.SetAxis("Vertical", y);
        }

        public void OnDrag(PointerEventData data)
        {
            float dx = data.position.x - startPos.x, dy = data.position.y - startPos.y;
            float len = (float)System.Math.Sqrt(dx * dx + dy * dy);
            if (len > MovementRange) { dx *= MovementRange / len; dy *= MovementRange / len; }
            transform.position = new Vector3(startPos.x + dx, startPos.y + dy, startPos.z);
            SetAxes(dx / MovementRange, dy / MovementRange);
        }

        // A press already places the knob under the pointer.
        public void OnPointerDown(PointerEventData data) => OnDrag(data);

        public void OnPointerUp(PointerEventData data)
        {
            transform.position = startPos;
            SetAxes(0f, 0f);
        }
    }
}
