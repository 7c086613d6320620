using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The page shown when the last rival of the ladder, or the tournament final, is beaten.
/// RivalModeScene creates it from EndingPrefab; from here the player shares the ending's post or
/// goes home.
/// </summary>
public class RivalModeEnding : MonoBehaviour
{
    public Text TitleText;
    public Text MessageText;
    public Text ShareBtnText;
    public Text HomeBtnText;

    string shareLink;

    public void Show_RivalModeEnding()
    {
        Show("You beat all 10 rivals!", "The tournament is waiting for you.", TechMgr.Remote.Config.FBPostLink_RivalModeEnding);
    }

    public void Show_TournamentEnding()
    {
        Show("Tournament champion!", "You won the tournament.", TechMgr.Remote.Config.FBPostLink_TournamentModeEnding);
    }

    void Show(string title, string message, string link)
    {
        TitleText.text = title;
        MessageText.text = message;
        ShareBtnText.text = "Share";
        HomeBtnText.text = "Home";
        shareLink = link;
        // The scene sets the completion flags just before the ending and saves no more after it.
        TechMgr.Datastore.SaveGameDbToDiskIfOk();
    }

    public void OnShareBtnClick()
    {
        TechMgr.NativeHelper.ShareGIFLink(TitleText.text, shareLink);
    }

    public void OnHomeBtnClick()
    {
        Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
    }
}
