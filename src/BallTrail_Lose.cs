using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A missed-ball trail, found by Core.Init among its children and keyed by the object's name;
/// its frames play FrameInterval seconds apart.
/// </summary>
public class BallTrail_Lose : MonoBehaviour
{
    public Image TrailImage;
    public Sprite[] SpriteSequence;
    public float FrameInterval = 0.03f;
}
