using UnityEngine;

/// <summary>
/// The start: the host adds it to a new object. It boots the tech layer and forwards app pause
/// and resume to it.
/// </summary>
public class GameMgr : MonoBehaviour
{
    private void Awake()
    {
        Singleton<GameMgr>.Instance = this;
        OGKey.SetPlatformValues();
        TechMgr.Boot(transform);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        TechMgr.OnApplicationPause(pauseStatus);
    }
}
