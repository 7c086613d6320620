/// <summary>
/// Flight of a rival return. Stored as its number in GroupData (0 Fast, 1 Slow).
/// </summary>
public enum MovementType
{
    Fast,
    Slow
}
