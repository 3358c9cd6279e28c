// Stand-in for Unity's Input and Camera: the host sets the keys, mouse and axes; the camera is a
// 60 degree perspective on an 800x600 screen, origin bottom left.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        /// <summary>Down and held for the next frame only.</summary>
        public static void Press(KeyCode key) { Hold(key); tapped.Add(key); }

        /// <summary>Down for the next frame, then held until released.</summary>
        public static void Hold(KeyCode key) { if (held.Add(key)) down.Add(key); }

        public static void Release(KeyCode key) => held.Remove(key);

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(tapped);
            tapped.Clear();
            mouseScrollDelta = new Vector2(0, 0);
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public sealed class Camera : Behaviour
    {
        public const int Width = 800, Height = 600;
        public float fieldOfView = 60f;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float TanHalf => MathF.Tan(fieldOfView / 2f * Mathf.Deg2Rad);

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Width, position.y / Height, position.z);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / Width * 2f - 1f) * TanHalf * Width / Height;
            float y = (position.y / Height * 2f - 1f) * TanHalf;
            // The ray starts at the camera's position here, while Unity starts it on the camera's
            // near clip plane.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        /// <summary>Pixels, and the depth in front of the camera as z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float x = local.x / (local.z * TanHalf * Width / Height), y = local.y / (local.z * TanHalf);
            return new Vector3((x + 1f) / 2f * Width, (y + 1f) / 2f * Height, local.z);
        }
    }
}
