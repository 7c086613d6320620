/// <summary>
/// The Firebase analytics plug-in. The game reaches it through its debug panel buttons only.
/// </summary>
public interface IOGGoogleAnalytics
{
}
