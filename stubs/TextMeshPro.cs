// Stand-in for TextMesh Pro: a text that is kept, not rendered.
using UnityEngine;

namespace TMPro {
    public class TextMeshPro : Component {
        public string text;
    }
}
