using UnityEngine;

/// <summary>
/// Whether the device has a network to reach the server with.
/// </summary>
public static class InternetConnection
{
    public static bool InternetActive()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
