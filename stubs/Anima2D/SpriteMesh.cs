// Stand-in for the Anima2D plug-in's SpriteMesh (a mesh asset made from a sprite) and
// SpriteMeshInstance (the component that shows one): plain holders.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMesh : ScriptableObject
    {
        public Sprite sprite;
    }

    public class SpriteMeshInstance : Renderer
    {
        public SpriteMesh spriteMesh;
        public Color color = Color.white;
    }
}
