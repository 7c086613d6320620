/// <summary>
/// One rival of the ladder (indexes 0-9) or of the tournament (10-15). SpriteIndex points into
/// RivalModeBridge.BridgeEnemySprites.
/// </summary>
[System.Serializable]
public class RivalData {
    public string EnemyName = string.Empty;
    public string BackTextInMenu = string.Empty;
    public int SpriteIndex;
}
