/*
 * Keeps the horizontal field of view that a default vertical FOV gives at the default aspect
 * ratio, whatever the screen's aspect. On Start it converts the default vertical FOV to a
 * horizontal one at the default aspect, converts that back to vertical at the camera's aspect, and
 * caps the result at _maxVFOV.
 */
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
        var hfov = GetDefaultHFOV(_defaultVFOV, _defaultAspectRatio);
        float vfov = GetVFOV(_cam, hfov);
        // Example: 55° at 2/3 gives about 38.3° horizontal, which at aspect 9/16 needs about 63°
        // vertical, so it is capped to 58.
        _cam.fieldOfView = Mathf.Min(_maxVFOV, vfov);
    }

    private float GetDefaultHFOV(float vfov, float aspectRatio)
    {
        var vfovRad = vfov * Mathf.Deg2Rad;
        var hfovRad = 2 * Mathf.Atan(Mathf.Tan(vfovRad / 2f) * aspectRatio);
        return hfovRad * Mathf.Rad2Deg;
    }

    private float GetVFOV(Camera cam, float hfov)
    {
        var hfovRad = hfov * Mathf.Deg2Rad;
        var vfovRad = 2 * Mathf.Atan(Mathf.Tan(hfovRad / 2f) / cam.aspect);
        return vfovRad * Mathf.Rad2Deg;
    }
}
