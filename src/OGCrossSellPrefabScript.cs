using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The full-screen cross-sell ad: the ad image with a tick (go to the store) and a cross (close).
/// It stays hidden until ShowAd.
/// </summary>
public class OGCrossSellPrefabScript : MonoBehaviour
{
    public Image adImage;
    public Button tickButton;
    public Button crossButton;

    private void Awake()
    {
        SetShown(false);
        tickButton.onClick.AddListener(OnTickButtonClick);
        crossButton.onClick.AddListener(OnCrossButtonClick);
    }

    public void SetAdImageSprite(Sprite sprite)
    {
        adImage.sprite = sprite;
    }

    public void ShowAd()
    {
        SetShown(true);
    }

    private void OnTickButtonClick()
    {
        SetShown(false);
        transform.parent.GetComponent<OGCrossSell>().TickButtonClicked();
    }

    private void OnCrossButtonClick()
    {
        SetShown(false);
        transform.parent.GetComponent<OGCrossSell>().CrossButtonClicked();
    }

    private void SetShown(bool shown)
    {
        adImage.gameObject.SetActive(shown);
        tickButton.gameObject.SetActive(shown);
        crossButton.gameObject.SetActive(shown);
    }
}
