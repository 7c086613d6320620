using UnityEngine;

/// <summary>
/// The debug panel. Plug-ins add a title for their section, then its buttons; the panel starts
/// hidden and OGBackdoorPanelScript.Show opens it.
/// </summary>
public class OGBackdoor
{
    private OGBackdoorPanelScript panel;

    public OGBackdoor(Transform parent)
    {
        GameObject gobj = Object.Instantiate(Resources.Load<GameObject>("OGBackdoorPanel"), parent);
        panel = gobj.GetComponent<OGBackdoorPanelScript>();
        // The content and the status line sit inside the view, as the prefab holds them.
        panel.contentPanel.SetParent(panel.view.transform, false);
        panel.statusText.transform.SetParent(panel.view.transform, false);
        panel.view.SetActive(false);
    }

    public void AddTitle(string label)
    {
        panel.AddTitle(label);
    }

    public void AddButton(string label, OGBackdoorPanelScript.OnClickEvent onClickMethod)
    {
        panel.AddButton(label, onClickMethod);
    }

    public void AddSpacing()
    {
        panel.AddSpacing();
    }

    public void SetStatus(string text)
    {
        panel.SetStatus(text);
    }

    public void OnBackdoorPanelHide()
    {
        Debug.Log("[OGBackdoor] Panel hidden");
    }
}
