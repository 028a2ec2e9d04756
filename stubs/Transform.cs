// Stand-in for the Unity engine: Transform and RectTransform, world pose from the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 position {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        internal Vector3 TransformPoint(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);

        internal Vector3 InverseTransformPoint(Vector3 world) =>
            Divide(Quaternion.Inverse(rotation) * (world - position), lossyScale);

        private static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);

        /// <summary>With worldPositionStays, the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays) {
            Vector3 worldPosition = position, worldScale = lossyScale;
            var worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
                localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
            }
            gameObject.Wake();
        }

        internal void Detach() {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
    }

    public static class RectTransformUtility {
        /// <summary>A screen-space canvas: the position is in pixels, the rect is sizeDelta around it.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) {
            var half = Vector3.Scale(rect.sizeDelta, rect.lossyScale) * 0.5f;
            var delta = (Vector2)rect.position - screenPoint;
            return Mathf.Abs(delta.x) <= Mathf.Abs(half.x) && Mathf.Abs(delta.y) <= Mathf.Abs(half.y);
        }
    }
}
