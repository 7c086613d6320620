using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Share prompt shown after some won matches: a looping GIF with a title and a message, and one
/// action, sharing the GIF's post or opening it to like it. Either the action or the cancel closes
/// the panel and calls ShareComplete_Delegate or CancelShare_Delegate.
/// </summary>
public class ShareGIF : MonoBehaviour
{
    public enum ActionType
    {
        Like,
        Share
    }

    public Text TitleText;
    public Text MessageText;
    public Image GIFImage;
    public Image ThumbImage;
    public Text ActionBtnText;
    public Text CancelText;

    public delegate void ShareComplete_Event();

    public ShareComplete_Event ShareComplete_Delegate;

    public delegate void CancelShare_Event();

    public CancelShare_Event CancelShare_Delegate;

    Sprite[] gifSprites;
    float gifFrameInterval;
    int gifIndex;
    string link;
    ActionType actionType;
    bool isShowing = false;

    public void Init()
    {
        isShowing = false;
        gameObject.SetActive(false);
    }

    public void SetShareGIF(string title, string message, Sprite[] sprites, float frameInterval, int index, string postLink, ActionType type)
    {
        TitleText.text = title;
        MessageText.text = message;
        gifSprites = sprites;
        gifFrameInterval = frameInterval;
        gifIndex = index;
        link = postLink;
        actionType = type;
        ActionBtnText.text = type == ActionType.Like ? "Like" : "Share";
        CancelText.text = "No, thanks";
        ThumbImage.enabled = false;
    }

    /// <summary>
    /// The thumb-up pulse of the "Like us?" prompt.
    /// </summary>
    public void ShowThumbAnim()
    {
        ThumbImage.enabled = true;
        LeanTween.scale(ThumbImage.gameObject, Vector3.one * 1.2f, 0.4f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
    }

    /// <summary>
    /// Slides the panel in from where the scene parked it and starts the GIF.
    /// </summary>
    public void ShowShareScene()
    {
        isShowing = true;
        TechMgr.Datastore.GameDb.NumOfShareShow++;
        StartCoroutine("PlayGIF");
        LeanTween.moveLocalX(gameObject, 0f, 0.35f).setEase(LeanTweenType.easeOutQuint);
    }

    IEnumerator PlayGIF()
    {
        WaitForSeconds frameDelay = new WaitForSeconds(gifFrameInterval);
        int frame = 0;
        while (gifSprites != null && gifSprites.Length > 0)
        {
            GIFImage.sprite = gifSprites[frame % gifSprites.Length];
            frame++;
            yield return frameDelay;
        }
    }

    /// <summary>
    /// Share posts the GIF's link through the native share sheet; Like opens the post (or the fan
    /// page) to be liked there.
    /// </summary>
    public void OnActionBtnClick()
    {
        if (!isShowing)
        {
            return;
        }
        if (actionType == ActionType.Share)
        {
            TechMgr.NativeHelper.ShareGIFLink(OGKey.AppStoreTitle, link);
        }
        else
        {
            Application.OpenURL(link);
        }
        TechMgr.Datastore.GameDb.NumOfShareShare++;
        TechMgr.Datastore.GameDb.RivalMode_GifShare[gifIndex] = true;
        Close(true);
    }

    public void OnCancelBtnClick()
    {
        if (!isShowing)
        {
            return;
        }
        TechMgr.Datastore.GameDb.NumOfShareClose++;
        Close(false);
    }

    void Close(bool isShared)
    {
        isShowing = false;
        StopCoroutine("PlayGIF");
        LeanTween.cancel(ThumbImage.gameObject);
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
        LeanTween.moveLocalX(gameObject, 2000f, 0.35f).setEase(LeanTweenType.easeOutQuint).setOnComplete(() =>
        {
            if (isShared)
            {
                ShareComplete_Delegate();
            }
            else
            {
                CancelShare_Delegate();
            }
        });
    }

    public void ResetOnLeaveScene()
    {
        isShowing = false;
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
