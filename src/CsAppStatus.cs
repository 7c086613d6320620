/// <summary>
/// Where a cross-sell app stands: its ad image not fetched, being fetched, ready, shown up to its
/// rotation limit, or the app is installed on the device.
/// </summary>
public enum CsAppStatus
{
    NotDownloaded,
    PreparingAd,
    ReadyToServe,
    LimitReached,
    Installed
}
