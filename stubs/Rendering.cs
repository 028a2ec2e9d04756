// Stand-in for the Unity engine: renderers, effects and animations that keep state, draw and play nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Material : Object {
        public Material() { }
        /// <summary>
        /// Only the name is copied here; Unity's copy constructor also takes the source's shader
        /// and property values.
        /// </summary>
        public Material(Material source) { name = source.name; }

        /// <summary>Nothing is rendered.</summary>
        public void SetTextureOffset(string propertyName, Vector2 offset) { }
    }

    public class Renderer : Component {
        public Material sharedMaterial;
        private bool ownMaterial;

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material {
            get {
                if (!ownMaterial && sharedMaterial != null) {
                    sharedMaterial = new Material(sharedMaterial);
                }
                ownMaterial = true;
                return sharedMaterial;
            }
            set {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Gradient { }

    public class LineRenderer : Renderer {
        private readonly List<Vector3> positions = new List<Vector3>();
        public Gradient colorGradient;
        public AnimationCurve widthCurve;

        public int positionCount {
            get => positions.Count;
            set {
                positions.RemoveRange(System.Math.Min(value, positions.Count), System.Math.Max(0, positions.Count - value));
                positions.AddRange(Enumerable.Repeat(Vector3.zero, System.Math.Max(0, value - positions.Count)));
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class SpriteMask : Component {
        public float alphaCutoff;
    }

    public class Animator : Component {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Any name is kept here; Unity logs a warning for a parameter the controller lacks and
        /// sets nothing.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class Animation : Component {
        public bool playAutomatically = true;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Always true here; Unity returns false when there is no default clip to play.
        /// </summary>
        public bool Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>No clip time is kept, so there is nothing to wind back.</summary>
        public void Rewind() { }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;

        /// <summary>
        /// Stays playing until Stop here; Unity's system also stops by itself once a non-looping
        /// effect has ended.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct Keyframe {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent = 0, float outTangent = 0) {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
            var slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, slope, slope), new Keyframe(timeEnd, valueEnd, slope, slope));
        }

        /// <summary>Hermite between the keys, held at the first and last values outside them.</summary>
        public float Evaluate(float time) {
            if (keys.Length == 0) {
                return 0;
            }
            if (time <= keys[0].time) {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++) {
                if (time <= keys[i].time) {
                    Keyframe a = keys[i - 1], b = keys[i];
                    float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
                    return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                        + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>The editor draws these; nothing is drawn here.</summary>
    public static class Gizmos {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
