// Stand-in for UnityEngine.Camera (Unity engine): nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour { }
}
