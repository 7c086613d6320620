using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A rival-to-player ball trail, found by Core.Init among its children and keyed by the object's
/// name. Core opens the hit window from HitBackStartFrame to the last frame (to HitBackEndFrame on
/// the serve), shows the lose trail from ChangeToLoseTrailFrame and bounces at TouchTableFrame.
/// </summary>
public class BallTrail_From : MonoBehaviour
{
    public Image TrailImage;
    public Sprite[] SpriteSequence;
    public int HitBackStartFrame;
    public int HitBackEndFrame;
    public int ChangeToLoseTrailFrame;
    public int TouchTableFrame;
    public Vector3 TouchEffectPos;
}
