/// <summary>
/// Speed curve of a rival return. Stored as its number in GroupData (0 Nothing, 1 ImpulseEaseOut).
/// </summary>
public enum SpeedType
{
    Nothing,
    ImpulseEaseOut
}
