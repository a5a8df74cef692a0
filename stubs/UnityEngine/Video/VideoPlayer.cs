// Stand-in for UnityEngine.Video (Unity engine): no video here; the game's files only import the namespace.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour { }
}
