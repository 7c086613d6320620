/// <summary>
/// A crossable app: its saved data and its config side by side.
/// </summary>
[System.Serializable]
public class CsApp {
    public CsAppData appData;
    public CsAppConfig appConfig;
    public bool IsClickedYes;

    public CsApp()
    {
    }

    public CsApp(CsAppData appData, CsAppConfig appConfig)
    {
        this.appData = appData;
        this.appConfig = appConfig;
    }
}
