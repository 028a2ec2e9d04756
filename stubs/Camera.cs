// Stand-in for the Unity engine: a perspective camera that renders nothing.
using System.Linq;

namespace UnityEngine {
    public class Camera : Component {
        public float fieldOfView = 60f;

        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToViewportPoint(Vector3 position) =>
            new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        /// <summary>
        /// Assumes a perspective camera over the whole screen; Unity also honours orthographic
        /// cameras and the viewport rect.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            return new Vector3((local.x / (halfHeight * aspect) + 1f) * 0.5f * Screen.width,
                (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
