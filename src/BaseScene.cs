using UnityEngine;

/// <summary>
/// Base of the scene views. GameMgr shows a scene by activating its object and hides it by
/// deactivating it; Unity's OnEnable and OnDisable then run OnViewEnable and OnViewDisable.
/// </summary>
public class BaseScene : MonoBehaviour
{
    /// <summary>
    /// The canvas the scene's view is drawn on; pop-ups are created under it.
    /// </summary>
    public Canvas m_canvas;

    void OnEnable()
    {
        OnViewEnable();
    }

    void OnDisable()
    {
        OnViewDisable();
    }

    protected virtual void OnViewEnable()
    {
    }

    protected virtual void OnViewDisable()
    {
    }
}
