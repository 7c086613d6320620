using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The endless modes' result page. The scene activates it and fills it after a lost run; its
/// buttons call the scene's own handlers (OnRetryBtnCLick, OnGoHomeBtnClick, OnModeChangeBtnClick).
/// </summary>
public class ResultPageBase : MonoBehaviour
{
    public Text ScoreText;
    public Text BestScoreText;
    public Text ClassText;
    public Text TalkWordText;
    public Image BadgeImage;

    public void ShowResultPage(string score, string bestScore, string className, string badgeColor, string talkWord)
    {
        ScoreText.text = score;
        BestScoreText.text = bestScore;
        ClassText.text = className;
        TalkWordText.text = talkWord;
        BadgeImage.color = OGGameUtil.HexToColor(badgeColor);
        // The page takes input now: the back key goes home (GameMgr, *ModeScene_Retry).
        Singleton<GameMgr>.Instance.canBack = true;
    }

    /// <summary>
    /// Empties the page and hides it, as on a retry.
    /// </summary>
    public void CloseAndReset()
    {
        ScoreText.text = string.Empty;
        BestScoreText.text = string.Empty;
        ClassText.text = string.Empty;
        TalkWordText.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void ResetOnLeaveScene()
    {
        CloseAndReset();
    }
}
