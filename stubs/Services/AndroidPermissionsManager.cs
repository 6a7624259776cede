// Stands in for the device's Android runtime permissions: none is granted until the player grants it.
using System.Collections.Generic;

public static class AndroidPermissionsManager
{
    private static readonly HashSet<string> granted = new HashSet<string>();

    public static bool IsPermissionGranted(string permission)
    {
        return granted.Contains(permission);
    }

    public static void GrantPermission(string permission)
    {
        granted.Add(permission);
    }
}
