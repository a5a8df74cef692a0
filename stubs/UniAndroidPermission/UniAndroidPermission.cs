// Stand-in for the UniAndroidPermission plugin (Android runtime permissions): a permission is granted unless the host
// denies it (StandInHost.DeniedPermissions).
using UnityEngine;

public enum AndroidPermission { CAMERA, RECORD_AUDIO }

public static class UniAndroidPermission
{
    public static bool IsPermitted(AndroidPermission permission) { return !StandInHost.DeniedPermissions.Contains(permission); }
}
