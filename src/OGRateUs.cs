/// <summary>
/// The rate-us prompt (TechMgr.RateUs). The alert's texts follow RemoteConfig.OGRateUsMode
/// ("Incent", "NonIncent" or "Non5Star"); a player who rates is taken to the store and not asked
/// again, and at most OGRateUsMaxNumOfFeedbackPrompt prompts are counted in GameDb.NumOfRateUsShow,
/// which the caller raises before each ShowRateUs. onRateUsAlertClosedDelegate always follows,
/// on a later frame, also when no alert is shown.
/// </summary>
public class OGRateUs
{
    public delegate void OnRateUsAlertClosedDelegate(bool isYes, bool isIncent);

    public OnRateUsAlertClosedDelegate onRateUsAlertClosedDelegate;

    public void ShowRateUs()
    {
        RemoteConfig config = TechMgr.Remote.Config;
        GameDb gameDb = TechMgr.Datastore.GameDb;
        bool isIncent = config.OGRateUsMode == "Incent";

        if (!OGKey.EnableOGRateUs || gameDb.NumOfRateUsRate > 0 || gameDb.NumOfRateUsShow > config.OGRateUsMaxNumOfFeedbackPrompt)
        {
            LeanTween.delayedCall(0f, () => {
                AlertClosed(false, isIncent);
            });
            return;
        }

        string askTitle = OGKey.OGRateUsAskTitleNon5Star;
        string askMessage = OGKey.OGRateUsAskMessageNon5Star;
        string thankTitle = OGKey.OGRateUsThankTitleNon5Star;
        string thankMessage = OGKey.OGRateUsThankMessageNon5Star;
        if (isIncent)
        {
            askTitle = OGKey.OGRateUsAskTitleIncent;
            askMessage = string.Format(OGKey.OGRateUsAskMessageIncent, config.OGRateUsIncentCoins);
            thankTitle = string.Format(OGKey.OGRateUsThankTitleIncent, config.OGRateUsIncentCoins);
            thankMessage = string.Format(OGKey.OGRateUsThankMessageIncent, config.OGRateUsIncentCoins);
        }
        else if (config.OGRateUsMode == "NonIncent")
        {
            askTitle = OGKey.OGRateUsAskTitleNonIncent;
            askMessage = OGKey.OGRateUsAskMessageNonIncent;
            thankTitle = OGKey.OGRateUsThankTitleNonIncent;
            thankMessage = OGKey.OGRateUsThankMessageNonIncent;
        }

        // Button 0 is "No, thanks" and button 1 is "Rate".
        TechMgr.NativeHelper.ShowAlert(askTitle, askMessage, "No, thanks", "Rate", (int buttonIndex) => {
            bool isYes = buttonIndex == 1;
            if (isYes)
            {
                TechMgr.Datastore.GameDb.NumOfRateUsRate++;
                TechMgr.Datastore.SaveGameDbToDiskIfOk();
                TechMgr.NativeHelper.OpenDeviceAppStore(OGKey.IOSAppID, OGKey.AndroidPackageName);
                TechMgr.NativeHelper.ShowAlert(thankTitle, thankMessage, "OK", null);
            }
            AlertClosed(isYes, isIncent);
        });
    }

    void AlertClosed(bool isYes, bool isIncent)
    {
        if (onRateUsAlertClosedDelegate != null)
        {
            onRateUsAlertClosedDelegate(isYes, isIncent);
        }
    }
}
