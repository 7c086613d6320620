using UnityEngine;

/// <summary>
/// The platform the app runs on, from Application.platform.
/// </summary>
public static class OGPlatform
{
    public static bool IsIOS
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer; }
    }

    public static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }
}
