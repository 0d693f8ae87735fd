// Stand-in for the InControl input plug-in: no controller is attached, so the active device is a null device whose controls read zero.
namespace InControl
{
    public enum InputDeviceClass { Unknown, Keyboard }

    public class InputControl
    {
        public float Value { get; }
        public static implicit operator float(InputControl c) => c == null ? 0f : c.Value;
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice();
        public InputDeviceClass DeviceClass => InputDeviceClass.Unknown;
        public float LeftStickX => 0f;
        public float LeftStickY => 0f;
        public InputControl Action1 { get; } = new InputControl();
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice => InputDevice.Null;
    }
}
