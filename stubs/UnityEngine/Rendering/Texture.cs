// Stand-in for Unity's texture and sprite assets (Unity engine): no pixels are drawn.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }
}
