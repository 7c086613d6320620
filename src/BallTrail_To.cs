using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player-to-rival ball trail, found by Core.Init among its children and keyed by the object's
/// name.
/// </summary>
public class BallTrail_To : MonoBehaviour
{
    public Image TrailImage;
    public Sprite[] SpriteSequence;
    public int TouchTableFrame;
}
