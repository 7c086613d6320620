/*
 * Connects Unity code to two native Android helper objects created in Init, and to Unity's own
 * keyboard and screenshot APIs. OnAlertDismissed and OnViralSurveyDismissed take result strings
 * and map them back to the pending C# delegate or to the stored survey score. Screenshot and share
 * requests run as coroutines that wait for end of frame, write a single PNG under
 * persistentDataPath, then pass that path to the native share call. In the editor the native
 * objects are never created, and each call on them is skipped behind an Application.isEditor
 * check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using UnityEngine;


public class OGNativeHelper : BasePlugin, IOGNativeHelper
{
    /// <summary>
    /// Counter for alert ids. It is incremented before use, so the first alert gets id 1 and ids do
    /// not repeat for this instance.
    /// </summary>
    private int alertIdx;
    /// <summary>
    /// Pending alerts; entries are added in ShowAlert and looked up by AlertIdx in
    /// OnAlertDismissed.
    /// </summary>
    private List<Alert> Alerts = new List<Alert>();

    /// <summary>
    /// Used for checking apps installation. Set this to true when opening the AppStore
    /// so we know when the user returns from AppStore after downloaded the app
    /// </summary>
    private bool isAppStoreOpened;
    public OnAppStoreCloseDelegate onAppStoreCloseDelegate;

    /// <summary>
    /// Only one keyboard and one callback are tracked; a second OpenKeyboard replaces both.
    /// </summary>
    private OnKeyboardDoneEvent m_onKeyboardDoneEvent;
    private TouchScreenKeyboard m_keyboard;
    private AndroidJavaObject m_jo;
    private AndroidJavaObject m_jo_v2;

    public override void Init()
    {
        // In the editor the Java objects stay null, which is why each use of m_jo and m_jo_v2
        // below checks isEditor.
        if (Application.isEditor)
        {
            return;
        }

        m_jo = new AndroidJavaObject("com.rentelor.OGNativeHelper");
        m_jo_v2 = new AndroidJavaObject("com.rentelor.OGNativeHelper_v2");
    }

    #region Alert
    public void ShowAlert(string title, string message, string positiveButtonTitle, OnAlertDismissedDelegate onAlertDismissedDelegate)
    {
        // One-button form: delegates with string.Empty as the negative button title.
        ShowAlert(title, message, string.Empty, positiveButtonTitle, onAlertDismissedDelegate);
    }

    public void ShowAlert(string title, string message, string negativeButtonTitle, string positiveButtonTitle, OnAlertDismissedDelegate onAlertDismissedDelegate)
    {
        // The id is registered before the native call and passed to Java with it; the same id has
        // to come back in the dismissal string to find this entry.
        alertIdx += 1;
        Alerts.Add(new Alert() { AlertIdx = alertIdx,
            del = onAlertDismissedDelegate });
        Debug.Log("ShowAlert alertIdx " + alertIdx);
        if (!Application.isEditor)
        {
             m_jo_v2.Call("ShowAlert", title, message, negativeButtonTitle, positiveButtonTitle, alertIdx);
        }
    }

    public void OnAlertDismissed(string callbackStr)
    {
        Debug.Log("OnAlertDismissed " + callbackStr);
        // result[0] is read as the tapped button and result[1] as the alert id, so {1, 3} gives
        // the alert with id 3 a ButtonIndex of 1. An unknown id or a null delegate is ignored, and
        // a string yielding fewer than two numbers makes the indexing throw.
        int[] result = OGTechUtil.ConvertStringtoIntArray(callbackStr);
        Alert alert = Alerts.Find(x => x.AlertIdx == result[1]);
        if (alert != null)
        {
            if (alert.del != null)
            {
                alert.ButtonIndex = result[0];
                StartCoroutine(PerformAlertDismissedCallBack(alert));
            }
        }
    }

    private IEnumerator PerformAlertDismissedCallBack(Alert alert)
    {
        // We delay this callback to end of the frame because if we open another alert directly,
        // there will be 2 alerts present at the same time.
        yield return new WaitForEndOfFrame();
        alert.del(alert.ButtonIndex);
    }
    #endregion

    public void ShowViralSurvey()
    {
        if (!Application.isEditor)
        {
            // Shown only while no score is stored (-1) and accumulated app time exceeds 600
            // seconds. Once OnViralSurveyDismissed stores any other score, this path no longer
            // shows it.
            if (TechMgr.Analytics.m_autoDb.viralSurveyScore == -1 && TechMgr.Stats.AccumAppTimeInSeconds > 600)
            {
                m_jo_v2.Call("ShowViralSurvey", "Quick Survey : Will you recommend to your friend?", "1 - Least likely", "2", "3", "4", "5 - Most likely");
            }
        }
    }

    public void __ShowViralSurvey()
    {
        if (!Application.isEditor)
        {
            // Same native call without the score and play-time checks; the debug panel uses it.
            m_jo_v2.Call("ShowViralSurvey", "Quick Survey : Will you recommend to your friend?", "1 - Least likely", "2", "3", "4", "5 - Most likely");
        }
    }

    public void OnViralSurveyDismissed(string callbackStr)
    {
        // The result is parsed as a zero-based option index and shifted by one, so "0" stores 1
        // and "4" stores 5, matching the button labels. int.Parse throws on non-numeric text.
        TechMgr.Analytics.m_autoDb.viralSurveyScore = int.Parse(callbackStr) + 1;

        if (OGKey.EnableTechLogs)
        {
            Debug.Log("viralSurveyScore : " + TechMgr.Analytics.m_autoDb.viralSurveyScore);
        }
    }

    #region In-App AppStore
    public void OpenDeviceAppStore(string appleAppId, string androidPackageName)
    {
        if (Application.isEditor)
        {
            Debug.Log("IMO-1");
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + androidPackageName);
        }
        else
        {
            // Only the device branch sets this flag, so in the editor a resume never fires
            // onAppStoreCloseDelegate. Both branches open the Play Store details page for
            // androidPackageName.
            isAppStoreOpened = true;
            Debug.Log("IMO-2");
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + androidPackageName);
        }
    }

    public void OnAppStoreClose(string message)
    {
        if (isAppStoreOpened)
        {
            if (LogEnabled)
            {
                Debug.Log("<<<<< [CALLBACK] OGNativeAppStore.OnInAppAppStoreClosed() called received");
            }
            // The flag is cleared before the delegate runs, so one store visit produces at most
            // one callback even if several resumes follow.
            isAppStoreOpened = false;
            if (onAppStoreCloseDelegate != null)
            {
                onAppStoreCloseDelegate();
            }
        }
    }
    #endregion

    #region AppLauncher
    public override void _OnApplicationPause(bool pauseStatus)
    {
        if (Application.isEditor)
        {
            return;
        }
        // Every resume is treated as a possible return from the store. OnAppStoreClose does
        // nothing unless OpenDeviceAppStore set the flag.
        if (!pauseStatus)
        {
            this.OnAppStoreClose(null);
        }
    }

    public bool DetectApp(string iOSDeepLink, string androidPackageName)
    {
        bool isExist = false;

        if(!Application.isEditor)
        {
            // Both arguments must be non-empty even though only androidPackageName reaches Java.
            // In the editor the method returns false.
            if (string.IsNullOrEmpty(iOSDeepLink) || string.IsNullOrEmpty(androidPackageName))
            {
                if (LogEnabled)
                {
                    Debug.Log("[ OGDeepLink ] DetectApp() :: Unable to detect game. iOSDeepLink or androidPackageName is null.");
                }
                return false;
            }

            isExist = m_jo.Call<bool>("DetectGame", androidPackageName);
        }
        return isExist;
    }

    public void OpenApp(string iOSDeepLink, string androidPackageName)
    {
        if(!Application.isEditor)
        {
            // Unlike DetectApp, only null is rejected here, so an empty package name is still
            // passed to Java.
            if (iOSDeepLink == null || androidPackageName == null)
            {
                if (LogEnabled)
                {
                    Debug.Log("[ OGDeepLink ] OpenGame() :: Unable to open game. iOSDeepLink or androidPackageName is null.");
                }
                return;
            }

            m_jo.Call("OpenGame", androidPackageName);
        }
    }
    #endregion

    public bool ExcludeFilePathFromICloudBackup(string filePath)
    {
        if (!Application.isEditor)
        {
            return false;
        }
        return false;
    }

    #region Keyboard
    public void OpenKeyboard(
        string text, 
        OnKeyboardDoneEvent onKeyboardDoneEvent,
        TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
    {
        m_onKeyboardDoneEvent = onKeyboardDoneEvent;
        m_keyboard = TouchScreenKeyboard.Open(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder);
        // Started by name so the name-based StopCoroutine at the end of OnOpenKeyboard can refer
        // to it.
        StartCoroutine("OnOpenKeyboard");
    }

    IEnumerator OnOpenKeyboard()
    {
        // Polls once per frame until the keyboard reports done. m_keyboard is cleared before the
        // callback runs and the callback field after it, so each keyboard session invokes the
        // callback at most once.
        while (m_keyboard != null)
        {
            if (m_keyboard.done)
            {
                String enteredText = m_keyboard.text;
                m_keyboard = null;
                if (m_onKeyboardDoneEvent != null)
                {
                    m_onKeyboardDoneEvent(enteredText);
                    m_onKeyboardDoneEvent = null;
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        StopCoroutine("OnOpenKeyboard");
    }
    #endregion

    #region Screenshot & Share
    private string screenshotFilePath
    {
        // Every capture overwrites this one file. ShareWithLastScreenshot therefore shares
        // whatever was captured last, possibly in an earlier run, since persistentDataPath
        // persists.
        get { return Application.persistentDataPath + "/Screenshot.png"; }
    }

    public void TakeScreenshot()
    {
        StartCoroutine(TakeScreenshotCoroutine());
    }

    public void ShareWithLastScreenshot(string message, string link)
    {
        StartCoroutine(ShareWithLastScreenshotCoroutine(message, link));
    }

    public void TakeScreenshotAndShare(string message, string link)
    {
        StartCoroutine(TakeScreenshotAndShareCoroutine(message, link));
    }

    public void ShareCustomImage(string message, string link, string imageFilePath)
    {
        // When reached from the coroutines below, these checks run after TakeScreenshotImplement
        // has written the file. link is not checked and may be null.
        if (!File.Exists(imageFilePath))
        {
            if (LogEnabled)
            {
                Debug.LogError("Image file not found: " + imageFilePath + ", Share Terminated");
            }
            return;
        }

        if (message == null)
        {
            if (LogEnabled)
            {
                Debug.LogError("No message found,  Share Terminated");
            }
            return;
        }

        StartCoroutine(ShareCustomImageCoroutine(message, link, imageFilePath));
    }

    public void ShareGIFLink(string message, string link)
    {
        StartCoroutine(ShareGIFCoroutine(message, link));
    }

    IEnumerator TakeScreenshotCoroutine()
    {
        // ReadPixels reads the current frame buffer, so the capture waits until the frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(TakeScreenshotImplement());
    }

    /// <summary>
    /// Coroutine for ShareWithLastScreenshot()
    /// </summary>
    IEnumerator ShareWithLastScreenshotCoroutine(string message, string link)
    {
        yield return new WaitForEndOfFrame();

        // Captures only when no file exists yet; otherwise the earlier image is reused as is.
        if (!File.Exists(screenshotFilePath))
        {
            yield return StartCoroutine(TakeScreenshotImplement());
        }
        // Going through ShareCustomImage repeats the file and message checks and then starts
        // another end-of-frame wait before the native share.
        ShareCustomImage(message, link, screenshotFilePath);
    }

    /// <summary>
    /// Coroutine for TakeScreenshotAndShare()
    /// </summary>
    IEnumerator TakeScreenshotAndShareCoroutine(string message, string link)
    {
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(TakeScreenshotImplement());
        ShareCustomImage(message, link, screenshotFilePath);
    }

    /// <summary>
    /// Coroutine for ShareCustomImage()
    /// </summary>
    IEnumerator ShareCustomImageCoroutine(string message, string link, string imageFilePath)
    {
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(ShareCustomImageImplement(message, link, imageFilePath));

    }

    IEnumerator TakeScreenshotImplement()
    {
        // The texture matches the current screen size and is destroyed right after PNG encoding.
        // All work is synchronous before the single yield, so the file is complete when a caller's
        // yield on this coroutine returns.
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        UnityEngine.Object.Destroy(tex);
        File.WriteAllBytes(screenshotFilePath, bytes);
        if (LogEnabled)
        {
            Debug.Log("OGNativeHelper TakeScreenshotImplement screenshotFilePath " + screenshotFilePath);
        }
        yield return null;
    }

    IEnumerator ShareCustomImageImplement(string message, string link, string imageFilePath)
    {
        if (!Application.isEditor)
        {
            // Only the file path, not the image bytes, is passed to Java.
            m_jo.Call("ShareCustomImage", message, link, imageFilePath);
        }
        yield return null;
    }

    private IEnumerator ShareGIFCoroutine(string message, string link)
    {
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(ShareGIFLinkImplement(message, link));
    }

    IEnumerator ShareGIFLinkImplement(string message, string link)
    {
        if (!Application.isEditor)
        {
            m_jo_v2.Call("ShareGIFLink", message, link);
        }
        yield return null;
    }
    #endregion

    public string GetUniqueDeviceID()
    {
        // Walks UnityPlayer.currentActivity to its ContentResolver and reads the Settings.Secure
        // value named android_id through JNI.
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject obj_Resolver = obj_Activity.Call<AndroidJavaObject>("getContentResolver");

        AndroidJavaClass cls_Secure = new AndroidJavaClass("android.provider.Settings$Secure");

        return cls_Secure.CallStatic<string>("getString", obj_Resolver, "android_id");
    }

    public override void _RegisterBackdoor()
    {
        // Registers debug panel buttons. The app store, deep link, detection, keyboard and device
        // id buttons are added only on device.
        TechMgr.Backdoor.AddTitle("[ OGNativeHelper ]");
        TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => {
            this.LogEnabled = !this.LogEnabled;
            TechMgr.Backdoor.SetStatus("OGNativeHelper Log Enabled = " + LogEnabled);
        });
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Show Alert", () =>
        {
            string button1Str = "No, thanks";
            string button2Str = "★Let's do it!★";
            // Chained alerts exercise the callback path. Each next ShowAlert runs from the
            // previous dismissal callback after PerformAlertDismissedCallBack's end-of-frame
            // delay. Button index 0 is reported as the negative title and any other value as the
            // positive one. The last alert passes a null delegate, which OnAlertDismissed skips.
            this.ShowAlert("Title", "This is a sample message ★", "No, thanks", "★Let's do it!★", delegate (int buttonIndex)
            {
                string subAlert1button1Str = "No";
                string subAlert1button2Str = "Yes";

                this.ShowAlert("Alert Callback 1", string.Format("You tap the [ {0} ] button", buttonIndex == 0 ? button1Str : button2Str), subAlert1button1Str, subAlert1button2Str, delegate (int buttonIndex2)
                {
                    this.ShowAlert("Alert Callback 2", string.Format("You tap the [ {0} ] button", buttonIndex2 == 0 ? subAlert1button1Str : subAlert1button2Str), "OK", null);
                });
            });
        });
        TechMgr.Backdoor.AddButton("Show Viral Alert", () =>
        {
            __ShowViralSurvey();
        });
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddButton("Take Screenshot", () =>
        {
            this.TakeScreenshot();
            TechMgr.Backdoor.SetStatus("Screenshot Taken");
        });
        TechMgr.Backdoor.AddButton("Share", () =>
        {
            this.ShareWithLastScreenshot("Think you can do better? Download Toughest Game Ever 2! #Games", "http://bit.ly/H2iPhone");
            TechMgr.Backdoor.SetStatus("Shared");
        });
        TechMgr.Backdoor.AddButton("Take Screenshot & Share", () =>
        {
            this.TakeScreenshotAndShare("Think you can do better? Download Toughest Game Ever 2! #Games", "http://bit.ly/H2iPhone");
            TechMgr.Backdoor.SetStatus("Screenshot Taken and Shared");
        });

        TechMgr.Backdoor.AddSpacing();

        if(!Application.isEditor)
        {
            TechMgr.Backdoor.AddButton("Open Device AppStore", () => {
                // An AppVersion of "1.0" uses a fixed test package; any other version uses the
                // OGKey ids.
                if (OGKey.AppVersion == "1.0")
                {
                    this.OpenDeviceAppStore("YOUR_APPLE_APP_ID", "com.rentelor.noone");
                }
                else
                {
                    this.OpenDeviceAppStore(OGKey.IOSAppID, OGKey.BundleID);
                }
            });

            TechMgr.Backdoor.AddButton("Deeplink Test", () => {
                Application.OpenURL("http://www.rentelorstudio.com/testdeeplink.html?deeplink="+OGKey.DeepLinkScheme);
            });

            TechMgr.Backdoor.AddButton("Detect App Installed (Tough2)", () => {
                bool isExist = this.DetectApp("tough2sd", "com.rentelor.noone");
                string status = string.Format("Tough2 installed: [ {0} ]", isExist ? "Yes" : "No");
                TechMgr.Backdoor.SetStatus(status);
            });

            TechMgr.Backdoor.AddButton("Open App (Tough2)", () => {
                this.OpenApp("tough2sd", "com.rentelor.noone");
            });

            TechMgr.Backdoor.AddSpacing();

            TechMgr.Backdoor.AddButton("Show Keyboard", () =>
            {
                this.OpenKeyboard("Prefilled Text", delegate (String text)
                {
                    if (LogEnabled)
                    {
                        Debug.LogFormat("<<<<< [CALLBACK] OGNativeHelperSample :: OnKeyboardDone callback received\nText=[{0}]\n\n", text);
                    };
                });
            });

            TechMgr.Backdoor.AddSpacing();

            TechMgr.Backdoor.AddButton("Print Unique Device ID", () => {
                Debug.Log("Unique Device ID = " + this.GetUniqueDeviceID());
            });

            TechMgr.Backdoor.AddSpacing();
        }
    }

    /// <summary>
    /// Links an alert id to its dismissal delegate, plus the tapped button index that
    /// OnAlertDismissed records for PerformAlertDismissedCallBack.
    /// </summary>
    private class Alert
    {
        public int AlertIdx { get; set; }
        public OnAlertDismissedDelegate del { get; set; }
        public int ButtonIndex { get; set; }
    }
}
