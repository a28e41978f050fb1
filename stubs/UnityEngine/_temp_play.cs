// Temporary: minimal definitions of types that the UI helper writes; deleted before the final commit.
namespace UnityEngine
{
    public class Sprite : Object { }
}
