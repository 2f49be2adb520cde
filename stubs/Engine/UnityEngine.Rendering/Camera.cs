// Stand-in for the Unity engine's camera (UnityEngine, CoreModule): Camera.main and the conversions between screen,
// viewport and world points, with orthographic maths from the camera's transform and the fixed Screen size. Nothing is
// rendered. The cameras are orthographic, as the game's 2D scenes are.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();
        static Camera() { EngineLoop.OnReset += () => s_Enabled.Clear(); }

        public float orthographicSize { get; set; } = 5f;

        /// <summary>The enabled camera tagged MainCamera; where none is tagged, the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                var live = s_Enabled.Where(c => c != null && c.isActiveAndEnabled).ToList();
                return live.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? live.FirstOrDefault();
            }
        }

        void OnEnable() { s_Enabled.Add(this); }
        void OnDisable() { s_Enabled.Remove(this); }

        public float aspect => (float)Screen.width / Screen.height;
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);

        // viewport (0..1) ⇄ camera space: x right, y up, z forward from the camera
        Vector3 ViewportToCamera(Vector3 v) => new Vector3((v.x * 2 - 1) * orthographicSize * aspect, (v.y * 2 - 1) * orthographicSize, v.z);
        Vector3 CameraToViewport(Vector3 c) => new Vector3(c.x / (orthographicSize * aspect) * 0.5f + 0.5f, c.y / orthographicSize * 0.5f + 0.5f, c.z);

        public Vector3 WorldToViewportPoint(Vector3 position) => CameraToViewport(Quaternion.Inverse(transform.rotation) * (position - transform.position));
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation * ViewportToCamera(position);
        public Vector3 ScreenToWorldPoint(Vector3 position)
            => transform.position + transform.rotation * ViewportToCamera(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        /// <summary>An orthographic camera's ray starts at the point on its plane and runs along its forward axis.</summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
    }
}
