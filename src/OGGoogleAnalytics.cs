/*
 * Wraps Firebase Analytics behind the plugin interface, active only when the OGKey flags
 * EnableAllTech and EnableOGGoogleAnalytics are both true. Init starts Firebase's asynchronous
 * dependency check. When that check reports Available, it enables collection, sets the user id,
 * optionally attaches the detected country, and logs a first-open event. The result is kept in
 * dependencyStatus, which every public wrapper reads first. Until the check succeeds, each wrapper
 * only logs (when LogEnabled) and returns, so calls made before then are dropped rather than
 * queued.
 */
using System;
using UnityEngine;
using Firebase.Analytics;

public class OGGoogleAnalytics : BasePlugin, IOGGoogleAnalytics
{
    /// <summary>
    /// Starts as a non-Available value so the wrappers stay inert. It is only written inside Init's
    /// continuation, so it keeps this value when Init returns early.
    /// </summary>
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

    public override void Init()
    {
        // With either flag off, no Firebase call is made and dependencyStatus never becomes
        // Available, so every wrapper below becomes a no-op.
        if (!OGKey.EnableAllTech || !OGKey.EnableOGGoogleAnalytics )
        {
            return;
        }

        Debug.Log("Dana FirebaseApp Init");
        // Setup the Analytics system.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // Storing the status here is what unlocks the wrappers. Any status other than
            // Available leaves them disabled and takes the error branch.
            dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                if (LogEnabled)
                {
                    Debug.Log("Enabling data collection.");
                }

                Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

                if (LogEnabled)
                {
                    Debug.Log("Set User Property");
                }

                // The id is taken from the analytics store's userGuid on each successful Init; a
                // later SetUserId call replaces it.
                Firebase.Analytics.FirebaseAnalytics.SetUserId(TechMgr.Analytics.m_autoDb.userGuid);

                if (OGKey.EnableOGGeoip)
                {
                    // The country property is set only once geo detection calls back, so it can
                    // arrive after the first-open event; a failed detection leaves it as it is.
                    TechMgr.Geoip.DetectCountry((isDetectSuccess, iso_code, geoname_id, names) => {

                        TechMgr.Backdoor.SetStatus("Detect Done");

                        if (isDetectSuccess)
                            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(
                                 "country",
                                  iso_code);
                    });
                }

                if (LogEnabled)
                {
                    Debug.Log("First App Open");
                }
                // Logged every time Init gets this far, not only on the first launch. The
                // parameter is the stored first-active date formatted by ToLongDateString, so its
                // text follows the current culture.
                Firebase.Analytics.FirebaseAnalytics.LogEvent("App_First_Open", "DateTime", TechMgr.Stats.db.dateTimeFirstActive.ToLongDateString());
            }
            else
            {
                Debug.LogError(
                    "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    public void SetAnalyticsEnable(bool isEnable)
    {
        // Same guard as the other wrappers: the Firebase call happens only after a successful
        // dependency check.
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            if (LogEnabled)
            {
                Debug.Log("Dependency status is not available");
            }
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(isEnable);
    }

    public void SetCurrentScreen(string currentScreenName, string currentClassName)
    {
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            if (LogEnabled)
            {
                Debug.Log("Dependency status is not available");
            }
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(currentScreenName, currentClassName);
    }

    public void SetUserId(string userId)
    {
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            if (LogEnabled)
            {
                Debug.Log("Dependency status is not available");
            }
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.SetUserId(userId);
    }

    public void SetUserProperty(string propertyName, string propertyValue)
    {
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            if (LogEnabled)
            {
                Debug.Log("Dependency status is not available");
            }
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.SetUserProperty(propertyName, propertyValue);
    }

    /// <summary>
    /// Logs an event with no parameters. The Int and Float variants below differ only in which
    /// typed LogEvent overload they call.
    /// </summary>
    public void LogEmptyEvent(string eventName)
    {
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            if (LogEnabled)
            {
                Debug.Log("Dependency status is not available");
            }
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName);
    }
    public void LogIntParameterEvent(string eventName, string parameterName, int parameterValue)
    {
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            if (LogEnabled)
            {
                Debug.Log("Dependency status is not available");
            }
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
    }
    public void LogFloatParameterEvent(string eventName, string parameterName, float parameterValue)
    {
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            if (LogEnabled)
            {
                Debug.Log("Dependency status is not available");
            }
            return;
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
    }

    public override void _RegisterBackdoor()
    {
        // Same flags as Init, so the debug panel gets nothing from this plugin when it is
        // disabled.
        if (!OGKey.EnableAllTech || !OGKey.EnableOGGoogleAnalytics)
        {
            return;
        }

        TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => { this.m_logEnabled = !this.m_logEnabled; });
        TechMgr.Backdoor.AddSpacing();
        TechMgr.Backdoor.AddTitle("[ OGGoogleAnalytics ]");
        // The test buttons call Firebase directly, without the dependencyStatus guard used by the
        // public wrappers.
        TechMgr.Backdoor.AddButton("Log Empty Event", () => {

            Firebase.Analytics.FirebaseAnalytics.LogEvent("Backdoor_Test");
        });
        TechMgr.Backdoor.AddButton("Set user ID", () => {
            TechMgr.NativeHelper.OpenKeyboard("Enter user ID", delegate (string text)
            {
                // Empty or null keyboard input is ignored, leaving the current user id in place.
                if (!string.IsNullOrEmpty(text))
                {
                    FirebaseAnalytics.SetUserId(text);
                }
            });
        });

        TechMgr.Backdoor.AddButton("Set user Property", () => {

            Firebase.Analytics.FirebaseAnalytics.SetUserProperty("favorite_food","rentelor");
        });
    }
}
