using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One flip digit of the Invert mode's score: a dark pad with a light digit, inverted in black mode
/// (after a miss) until the next Reset.
/// </summary>
public class ScorePad : MonoBehaviour
{
    public Image PadImage;
    public Text DigitText;

    public void Reset(int digit)
    {
        PadImage.color = OGGameUtil.HexToColor("161616FF");
        DigitText.color = Color.white;
        DigitText.text = digit.ToString();
    }

    public void Flip(int fromDigit, int toDigit)
    {
        DigitText.text = toDigit.ToString();
    }

    public void ChangeToBlackMode()
    {
        PadImage.color = Color.white;
        DigitText.color = OGGameUtil.HexToColor("161616FF");
    }
}
