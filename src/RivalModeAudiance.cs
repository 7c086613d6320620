/*
 * Shows an animated crowd: three sprite sequences (A, B and C), each drawn into three Image slots
 * that always show the same frame. Init applies the UI scale once. Show then places the slots for
 * a pattern, raises them with tweens and starts three coroutines that step through the frames
 * every 0.04s. Pause holds the frame stepping. Hide drops all nine slots below the screen and
 * deactivates the object, which in Unity also ends the frame coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RivalModeAudiance : MonoBehaviour
{
    /// <summary>
    /// Only Common and Middle set up any slots. Galaxy and Middle's neighbours VeryGalaxy leave all
    /// nine slots disabled.
    /// </summary>
    public enum Pattern { Common, Middle, Galaxy, VeryGalaxy }
    public GameObject AudianceGroup;

    public Sprite[] AudianceASeq;
    public Image AudianceA_1Image;
    public Image AudianceA_2Image;
    public Image AudianceA_3Image;

    public Sprite[] AudianceBSeq;
    public Image AudianceB_1Image;
    public Image AudianceB_2Image;
    public Image AudianceB_3Image;

    public Sprite[] AudianceCSeq;
    public Image AudianceC_1Image;
    public Image AudianceC_2Image;
    public Image AudianceC_3Image;

    /// <summary>
    /// Set through Pause. While it is true, each frame coroutine waits one frame at a time before
    /// moving to the next sprite.
    /// </summary>
    private bool isGamePause;
    private bool isInit;
    /// <summary>
    /// A single WaitForEndOfFrame instance is reused by all three coroutines in their pause loops
    /// instead of being allocated every frame.
    /// </summary>
    WaitForEndOfFrame oneFrameDelay = new WaitForEndOfFrame();

    public void Init()
    {
        // The guard makes ResolutionAdjust run only on the first Init. Later changes to
        // UIScaleFactor are not picked up.
        if (!isInit)
        {
            ResolutionAdjust();
            isInit = true;
        }
    }

    public void SetUpPattern(Pattern pattern)
    {
        // Every slot is disabled first so only the slots the chosen pattern turns back on are
        // visible.
        AudianceA_1Image.enabled = false;
        AudianceA_2Image.enabled = false;
        AudianceA_3Image.enabled = false;

        AudianceB_1Image.enabled = false;
        AudianceB_2Image.enabled = false;
        AudianceB_3Image.enabled = false;

        AudianceC_1Image.enabled = false;
        AudianceC_2Image.enabled = false;
        AudianceC_3Image.enabled = false;
        switch (pattern)
        {
            case Pattern.Common:
                AudianceA_1Image.enabled = true;

                AudianceB_1Image.enabled = true;

                AudianceC_1Image.enabled = true;

                // Common uses three slots, one per sequence, placed at x -317, 0 and 312. They
                // start at y -1805, the same height Hide sends them to. These positions are not
                // multiplied by UIScaleFactor, unlike Middle's.
                AudianceA_1Image.rectTransform.localPosition = new Vector3(-317, -1805, 0);
                AudianceB_1Image.rectTransform.localPosition = new Vector3(  0, -1805, 0);
                AudianceC_1Image.rectTransform.localPosition = new Vector3(312, -1805, 0);
                AudianceA_1Image.color = Color.white;
                AudianceB_1Image.color = Color.white;
                AudianceC_1Image.color = Color.white;
                AudianceA_1Image.rectTransform.sizeDelta = new Vector2(387.8f, 755.2f);
                AudianceB_1Image.rectTransform.sizeDelta = new Vector2(370.5f, 817);
                AudianceC_1Image.rectTransform.sizeDelta = new Vector2(467.7f, 811.8f);
                // Rotation is reset here because Middle tilts A_1, and Common reuses that slot.
                AudianceA_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);
                AudianceB_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);
                AudianceC_1Image.rectTransform.eulerAngles = new Vector3(0, 0, 0);

                // With a banner shown, every rise target is 205 units higher, for example A_1 goes
                // to -874 instead of -1079.
                if (Singleton<GameMgr>.Instance.IsBannerShow)
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject, -874f, 0.3f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_1Image.gameObject, -795f, 0.3f).setEase(LeanTweenType.easeOutSine);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject, -825f, 0.3f).setEase(LeanTweenType.easeOutBack);
                }
                else
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject, -1079f, 0.3f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_1Image.gameObject, -1000, 0.3f).setEase(LeanTweenType.easeOutSine);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject, -1030, 0.3f).setEase(LeanTweenType.easeOutBack);
                }
                break;
            case Pattern.Middle:
                AudianceA_1Image.enabled = true;

                AudianceB_1Image.enabled = true;

                AudianceC_1Image.enabled = true;

                AudianceA_2Image.enabled = true;

                AudianceB_2Image.enabled = true;

                AudianceC_2Image.enabled = true;

                AudianceA_1Image.color = Color.white;
                AudianceB_1Image.color = Color.white;
                AudianceC_1Image.color = Color.white;
                AudianceA_2Image.color = Color.white;
                AudianceB_2Image.color = Color.white;
                AudianceC_2Image.color = Color.white;

                // Middle uses six slots, two per sequence, spread from x -590 to 575. Both x and
                // the starting y are multiplied by UIScaleFactor, so on a factor of 0.8 A_1 starts
                // at (-472, -1444).
                AudianceA_1Image.rectTransform.localPosition = new Vector3(-590, -1805, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceB_1Image.rectTransform.localPosition = new Vector3(-337, -1805, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceC_1Image.rectTransform.localPosition = new Vector3( -66, -1805, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceA_2Image.rectTransform.localPosition = new Vector3( 106.8f, -1805, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceB_2Image.rectTransform.localPosition = new Vector3( 293, -1805, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceC_2Image.rectTransform.localPosition = new Vector3( 575, -1805, 0) * Singleton<GameMgr>.Instance.UIScaleFactor;
                AudianceA_1Image.rectTransform.sizeDelta = new Vector2(334.93f, 652.2f);
                AudianceB_1Image.rectTransform.sizeDelta = new Vector2(319.5f, 704.5f);
                AudianceC_1Image.rectTransform.sizeDelta = new Vector2(373.6f, 648.4f);
                AudianceA_2Image.rectTransform.sizeDelta = new Vector2(334.93f, 652.2f);
                AudianceB_2Image.rectTransform.sizeDelta = new Vector2(319.5f, 704.5f);
                AudianceC_2Image.rectTransform.sizeDelta = new Vector2(373.6f, 648.4f);
                // Only A_1 and C_2 are tilted here. The other slots keep whatever rotation they
                // already had.
                AudianceA_1Image.transform.eulerAngles = new Vector3(0, 0, -15.5f);
                AudianceC_2Image.transform.eulerAngles = new Vector3(0, 0,  21);

                AudianceA_1Image.color = Color.white;
                AudianceB_1Image.color = Color.white;
                AudianceC_1Image.color = Color.white;

                // As in Common, the banner case raises every target by 205, for example A_1 goes
                // to -792 instead of -997.
                if (Singleton<GameMgr>.Instance.IsBannerShow)
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject,  -792    , 0.5f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject,  -874.4f, 0.4f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_2Image.gameObject,  -805    , 0.4f).setEase(LeanTweenType.easeOutSine);

                    // Half of the slots rise 0.2s after the others, so the crowd comes up in two
                    // waves.
                    LeanTween.delayedCall(0.2f, () =>
                    {
                        LeanTween.moveLocalY(AudianceB_1Image.gameObject,  -805    , 0.3f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.moveLocalY(AudianceA_2Image.gameObject,  -874.4f, 0.5f).setEase(LeanTweenType.easeOutBack);
                        LeanTween.moveLocalY(AudianceC_2Image.gameObject,  -792    , 0.3f).setEase(LeanTweenType.easeOutBack);
                    });
                }
                else
                {
                    LeanTween.moveLocalY(AudianceA_1Image.gameObject,   -997    , 0.5f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceC_1Image.gameObject,  -1079.4f, 0.4f).setEase(LeanTweenType.easeOutBack);
                    LeanTween.moveLocalY(AudianceB_2Image.gameObject,  -1010   , 0.4f).setEase(LeanTweenType.easeOutSine);

                    LeanTween.delayedCall(0.2f, () =>
                    {
                        LeanTween.moveLocalY(AudianceB_1Image.gameObject,  -1010   , 0.3f).setEase(LeanTweenType.easeOutSine);
                        LeanTween.moveLocalY(AudianceA_2Image.gameObject,  -1079.4f, 0.5f).setEase(LeanTweenType.easeOutBack);
                        LeanTween.moveLocalY(AudianceC_2Image.gameObject,  -997    , 0.3f).setEase(LeanTweenType.easeOutBack);
                    });
                }
                break;
            case Pattern.Galaxy:
                break;
            case Pattern.VeryGalaxy:
                break;
        }
    }

    public void Show(Pattern pattern)
    {
        // The pattern sets up the slots before the frame coroutines start writing sprites into
        // them.
        SetUpPattern(pattern);
        StartCoroutine(nameof(Audiance1Anim));
        StartCoroutine(nameof(Audiance2Anim));
        StartCoroutine(nameof(Audiance3Anim));
    }

    public void Hide()
    {
        // All nine slots go back to y -1805, including ones the pattern left disabled. They all
        // take 0.25s, so the callback on the last tween fires once the whole group is down.
        LeanTween.moveLocalY(AudianceA_1Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceA_2Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceA_3Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceB_1Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceB_2Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceB_3Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceC_1Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceC_2Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack);
        LeanTween.moveLocalY(AudianceC_3Image.gameObject,  -1805, 0.25f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
        {
            // Deactivating the object also ends the three frame coroutines started in Show.
            this.gameObject.SetActive(false);
        });
    }

    private IEnumerator Audiance1Anim()
    {
        while (true)
        {
            // Each frame of the A sequence is written to all three A slots, so visible and hidden
            // slots stay in step. A full pass takes 0.04s times the sequence length, for example
            // 0.4s for ten sprites, and then it starts over.
            for (int i=0; i < AudianceASeq.Length; i++)
            {
                AudianceA_1Image.sprite = AudianceASeq[i];
                AudianceA_2Image.sprite = AudianceASeq[i];
                AudianceA_3Image.sprite = AudianceASeq[i];
                yield return new WaitForSeconds(0.04f);
                // The pause is checked only after a frame's wait, so at most one more sprite
                // change happens after Pause(true).
                while (this.isGamePause)
                {
                    yield return oneFrameDelay;
                }
            }
        }
    }

    private IEnumerator Audiance2Anim()
    {
        while (true)
        {
            // Same loop as Audiance1Anim, for the B sequence and slots.
            for (int i = 0; i < AudianceBSeq.Length; i++)
            {
                AudianceB_1Image.sprite = AudianceBSeq[i];
                AudianceB_2Image.sprite = AudianceBSeq[i];
                AudianceB_3Image.sprite = AudianceBSeq[i];
                yield return new WaitForSeconds(0.04f);
                while (this.isGamePause)
                {
                    yield return oneFrameDelay;
                }
            }
        }
    }

    private IEnumerator Audiance3Anim()
    {
        while (true)
        {
            // Same loop as Audiance1Anim, for the C sequence and slots.
            for (int i = 0; i < AudianceCSeq.Length; i++)
            {
                AudianceC_1Image.sprite = AudianceCSeq[i];
                AudianceC_2Image.sprite = AudianceCSeq[i];
                AudianceC_3Image.sprite = AudianceCSeq[i];
                yield return new WaitForSeconds(0.04f);
                while (this.isGamePause)
                {
                    yield return oneFrameDelay;
                }
            }
        }
    }

    public void Pause(bool isPause)
    {
        isGamePause = isPause;
    }

    public void ResolutionAdjust()
    {
        // Every slot gets the same uniform scale. Middle's positions use the same factor, so that
        // layout keeps its spacing on a scaled canvas.
        AudianceA_1Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceA_2Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceA_3Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;

        AudianceB_1Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceB_2Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceB_3Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;

        AudianceC_1Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceC_2Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
        AudianceC_3Image.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
    }
}
