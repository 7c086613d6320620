/*
 * Runs the revive offer panel: a ten-step countdown shown by a bouncing ball, a button that plays
 * a rewarded video, and a No Thanks text that closes the offer. Init must run first so the ad
 * events reach this panel, and ShowUpReviveScene starts each showing. The countdown coroutine is
 * started and stopped by its name, and the reward, the No Thanks tap and the time-out each stop
 * it. Both closing paths fade everything to zero alpha, park the panel at x 2000, deactivate it
 * and invoke NoThanksBtnClick_Delegate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Revive : MonoBehaviour
{
    public Text OneMoreBallText;
    public Text CountDownText;
    public Text NoThanksText;

    public Image BgImage;
    public Image BallShadowImage;
    public Image BallImage;
    public Image WatchVideoImage;
    public Image WatchVideoShadowImage;

    /// <summary>
    /// Steps left in the countdown. Each ball drop takes one off, so it goes from 10 down to 0.
    /// </summary>
    private int counter = 10;

    public delegate void VideoReward_Event();

    public VideoReward_Event VideoReward_Delegate;

    public delegate void NoThanksBtn_Event();

    public NoThanksBtn_Event NoThanksBtnClick_Delegate;

    public void Init()
    {
        TechMgr.Ad.OnVideoOpening -= OnVideoOpen;
        TechMgr.Ad.OnVideoRewarded -= OnVideoReward;
        TechMgr.Ad.OnVideoClosed -= OnVideoClosed;
        TechMgr.Ad.OnVideoFailedToLoad -= OnVideoFailedToLoad;
        TechMgr.Ad.OnVideoLoaded -= OnVideoLoaded;

        TechMgr.Ad.OnVideoOpening += OnVideoOpen;
        TechMgr.Ad.OnVideoRewarded += OnVideoReward;
        TechMgr.Ad.OnVideoClosed += OnVideoClosed;
        TechMgr.Ad.OnVideoFailedToLoad += OnVideoFailedToLoad;
        TechMgr.Ad.OnVideoLoaded += OnVideoLoaded;
    }

    public void ShowUpReviveScene()
    {
        counter = 10;
        CountDownText.text = counter + string.Empty;
        // The coroutine is started by name because StopCoroutine with a string only stops
        // coroutines that were started with the same string.
        StartCoroutine(nameof(ReviveCountDown));
        TechMgr.Datastore.GameDb.NumOfReviveShow += 1;
    }

    public IEnumerator ReviveCountDown()
    {
        // Input is turned off by OnNoThanksClick and by the time-out, so it has to be turned back
        // on for each showing.
        WatchVideoImage.raycastTarget = true;
        NoThanksText.raycastTarget = true;

        // The closing fade leaves every element at zero alpha, so each showing has to restore the
        // full colours first.
        OneMoreBallText.color = new Color(1, 1, 1, 1);
        CountDownText.color = new Color(1, 1, 1, 0.3f);
        NoThanksText.color = new Color(1, 1, 1, 1);
        BgImage.color = new Color(0, 0, 0, 0.85f);
        BallImage.color = new Color(1, 1, 1, 1f);
        BallShadowImage.color = new Color(1, 1, 1, 0.2f);
        WatchVideoImage.color = new Color(1, 1, 1, 1);
        WatchVideoShadowImage.color = new Color(1, 1, 1, 0.2f);

        yield return new WaitForEndOfFrame();
        // Slides the panel from wherever it was parked (x 2000 after a close) to the centre in
        // 0.35s. The scene state and the back permission change only once it has arrived.
        LeanTween.moveLocalX(gameObject, 0, 0.35f).setEase(LeanTweenType.easeOutQuint).setOnComplete(() =>
        {
            Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene_ReviveShow);
            Singleton<GameMgr>.Instance.canBack = true;
        });

        // Each pass is one count lasting 0.9s: a 0.45s drop with the shadow widening, then a 0.45s
        // rise with it narrowing. Ten passes bring counter from 10 to 0.
        while (true)
        {
            // 496.5 - 519.5 puts the drop target at y -23, which is 519.5 below the rest height of
            // 496.5.
            LeanTween.moveLocalY(BallImage.gameObject, 496.5f - 519.5f, .45f).setEase(LeanTweenType.easeInQuad);
            LeanTween.value(BallShadowImage.gameObject, obj =>
            {
                BallShadowImage.rectTransform.sizeDelta = obj;
            }, new Vector2(67.88f, 32.36f), new Vector2(107.93f, 32.36f), 0.45f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                // The count goes down when the drop tween ends, and the check below runs after a
                // wait of the same 0.45s.
                counter--;
                CountDownText.text = counter + string.Empty;
            });
            yield return new WaitForSeconds(0.45f);
            if (counter == 0)
            {
                // Input is turned off as No Thanks does, so a tap during the fade cannot close
                // the offer a second time.
                WatchVideoImage.raycastTarget = false;
                NoThanksText.raycastTarget = false;
                LeanTween.textAlpha(OneMoreBallText.rectTransform, 0, 0.4f);
                LeanTween.textAlpha(CountDownText.rectTransform, 0, 0.4f);
                LeanTween.textAlpha(NoThanksText.rectTransform, 0, 0.4f);
                LeanTween.alpha(BgImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(BallShadowImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(BallImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(WatchVideoImage.rectTransform, 0, 0.4f);
                LeanTween.alpha(WatchVideoShadowImage.rectTransform, 0, 0.4f).setOnComplete(() =>
                {
                    TechMgr.Datastore.GameDb.NumOfReviveClose += 1;
                    gameObject.transform.localPosition = new Vector3(2000, 0, 0);
                    gameObject.SetActive(false);
                    // A time-out closes the offer the same way a No Thanks tap does, so the
                    // listener cannot tell the two apart.
                    NoThanksBtnClick_Delegate();
                });
                StopCoroutine(nameof(ReviveCountDown));
            }
            LeanTween.moveLocalY(BallImage.gameObject, 496.5f, 0.45f).setEase(LeanTweenType.easeOutQuad);
            LeanTween.value(BallShadowImage.gameObject, obj =>
            {
                BallShadowImage.rectTransform.sizeDelta = obj;
            }, new Vector2(107.93f, 32.36f), new Vector2(67.88f, 32.36f), 0.45f).setEase(LeanTweenType.easeOutQuad);
            yield return new WaitForSeconds(0.45f);
        }
    }

    public void OnVideoOpen()
    {
        // The flag is raised when the video opens and cleared again only in OnVideoReward.
        Singleton<GameMgr>.Instance.isAdsShowing = true;
    }
    /// <summary>
    /// Counts the watch, hands the revive to VideoReward_Delegate, and stops the countdown so it
    /// cannot time out behind the reward.
    /// </summary>
    public void OnVideoReward(string item, double reward)
    {
        TechMgr.Datastore.GameDb.NumOfTodayVideoWatch += 1;
        TechMgr.Datastore.GameDb.NumOfReviveWatch += 1;
        VideoReward_Delegate();
        StopCoroutine(nameof(ReviveCountDown));
        Singleton<GameMgr>.Instance.isAdsShowing = false;
    }
    public void OnVideoClosed()
    {
    }

    public void OnVideoFailedToLoad(string isload)
    {
    }

    public void OnVideoLoaded()
    {

    }

    public void OnWatchVideoDown()
    {
        // Drops the button 1 unit to y -497 and hides its shadow, which gives the pressed look
        // that OnWatchVideoUp undoes.
        LeanTween.moveLocalY(WatchVideoImage.gameObject, -496 - 1, 0.05f);
        WatchVideoShadowImage.enabled = false;
    }

    public void OnWatchVideoUp()
    {
        // Lifts the button back and shows its shadow again, ending the press.
        LeanTween.moveLocalY(WatchVideoImage.gameObject, -496, 0.05f);
        WatchVideoShadowImage.enabled = true;
        // In test mode the reward fires at once with no video. OnVideoReward then stops the
        // countdown itself.
        if (Singleton<GameMgr>.Instance.IsTestingRevive)
        {
            OnVideoReward(string.Empty, 100);
        }
        else
        {
            // The countdown is paused before the ad plays so the offer cannot time out while the
            // video is on screen.
            StopCoroutine(nameof(ReviveCountDown));
            TechMgr.Ad.ShowVideo();
        }
    }

    public void OnNoThanksClick()
    {
        // Turning raycasts off first stops a second tap during the 0.4s fade from closing the
        // offer twice.
        WatchVideoImage.raycastTarget = false;
        NoThanksText.raycastTarget = false;
        StopCoroutine(nameof(ReviveCountDown));

        TechMgr.Datastore.GameDb.NumOfReviveClose += 1;
        LeanTween.textAlpha(OneMoreBallText.rectTransform, 0, 0.4f);
        LeanTween.textAlpha(CountDownText.rectTransform, 0, 0.4f);
        LeanTween.textAlpha(NoThanksText.rectTransform, 0, 0.4f);
        LeanTween.alpha(BgImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(BallShadowImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(BallImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(WatchVideoImage.rectTransform, 0, 0.4f);
        LeanTween.alpha(WatchVideoShadowImage.rectTransform, 0, 0.4f).setOnComplete(() =>
        {
            gameObject.transform.localPosition = new Vector3(2000, 0, 0);
            gameObject.SetActive(false);
            NoThanksBtnClick_Delegate();
        });
    }

    public void ResetOnLeaveScene()
    {
        // This stops the countdown whatever way it was started, then hides the panel without
        // fading it.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
