using UnityEngine;

/// <summary>
/// Base of the tech plug-ins. GameMgr calls Init, then _RegisterBackdoor, and forwards app pause
/// and resume to _OnApplicationPause.
/// </summary>
public class BasePlugin : MonoBehaviour
{
    protected bool m_logEnabled = OGKey.EnableTechLogs;

    public bool LogEnabled
    {
        get { return m_logEnabled; }
        set { m_logEnabled = value; }
    }

    public virtual void Init()
    {
    }

    public virtual void _RegisterBackdoor()
    {
    }

    public virtual void _OnApplicationPause(bool pauseStatus)
    {
    }
}
