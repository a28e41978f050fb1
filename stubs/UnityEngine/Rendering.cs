// Stand-in for Unity's renderers (Renderer, SpriteRenderer, ParticleSystem) and sorting layers: they keep what was set; nothing is drawn.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public partial class ParticleSystem : Component { }

    public struct SortingLayer
    {
        static readonly string[] names = { "Default", "back" };

        /// <summary>The id of a sorting layer of the fixed table (its index), 0 for an unknown name.</summary>
        public static int NameToID(string name) { return System.Math.Max(0, System.Array.IndexOf(names, name)); }
    }
}
