using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FOVController : MonoBehaviour
{
    [SerializeField]
    private float _maxVFOV = 58;
    [SerializeField]
    private float _defaultVFOV = 55; // vertical field of view your artist wants to use
    [SerializeField]
    private float _defaultAspectRatio = (2f / 3f); // do NOT divide by zero!

    private Camera _cam;

    private void Start()
    {
        _cam = GetComponent<Camera>();
        var h = GetDefaultHFOV(_defaultVFOV, _defaultAspectRatio);
        float v = GetVFOV(_cam, h);
        _cam.fieldOfView = Mathf.Min(_maxVFOV, v);
    }

    private float GetDefaultHFOV(float vfov, float aspectRatio)
    {
        var vfovRad = vfov * Mathf.Deg2Rad;
        var hfovRad = 2 * Mathf.Atan(Mathf.Tan(vfovRad / 2f) * aspectRatio);
        var hfovDeg = hfovRad * Mathf.Rad2Deg;
        return hfovDeg;
    }

    private float GetVFOV(Camera cam, float hfov)
    {
        var hfovRad = hfov * Mathf.Deg2Rad;
        var vfovRad = 2 * Mathf.Atan(Mathf.Tan(hfovRad / 2f) / cam.aspect);
        var vfovDeg = vfovRad * Mathf.Rad2Deg;
        return vfovDeg;
    }
}
