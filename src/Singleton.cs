/// <summary>
/// The one live instance of T, set by T itself when it wakes (GameMgr does so).
/// </summary>
public static class Singleton<T> where T : class
{
    public static T Instance { get; set; }
}
