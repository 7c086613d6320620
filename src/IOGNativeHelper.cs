/*
 * Callback delegates and the native helper's interface. The alert callbacks receive an int button
 * index, and the keyboard returns the typed text through OnKeyboardDoneEvent. The store and
 * app-detection calls take separate iOS and Android identifiers.
 */
using UnityEngine;

public delegate void OnAlertDismissedDelegate(int buttonIndex);
public delegate void OnAppStoreCloseDelegate();
public delegate void OnKeyboardDoneEvent(string text);

/// <summary>
/// What the game, the other plug-ins and modules use of the native helper through TechMgr.NativeHelper.
/// </summary>
public interface IOGNativeHelper
{
    void ShowAlert(string title, string message, string positiveButtonTitle, OnAlertDismissedDelegate onAlertDismissedDelegate);
    void ShowAlert(string title, string message, string negativeButtonTitle, string positiveButtonTitle, OnAlertDismissedDelegate onAlertDismissedDelegate);
    void OpenDeviceAppStore(string appleAppId, string androidPackageName);
    bool DetectApp(string iOSDeepLink, string androidPackageName);
    bool ExcludeFilePathFromICloudBackup(string filePath);
    void ShareGIFLink(string message, string link);
    /// <summary>
    /// The defaults give a plain, single-line, non-secure keyboard with autocorrection and an empty
    /// placeholder.
    /// </summary>
    void OpenKeyboard(string text, OnKeyboardDoneEvent onKeyboardDoneEvent,
        TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "");
}
