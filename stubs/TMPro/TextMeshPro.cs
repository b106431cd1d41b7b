// Stand-in for TextMeshPro's 3D text component.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public Color color;
    }
}
