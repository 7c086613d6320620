/// <summary>
/// Per-round settings: speed type, starting side (left by default) and movement type (Fast by
/// default).
/// </summary>
public class RoundData {
  public SpeedType SpeedType;
  public bool IsFromLeft = true;
  public MovementType MovementType = MovementType.Fast;
}
