using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match-rule pop-up (win 3 balls on the first stages, win 5 from stage 5). RivalModeScene
/// creates it from RuleGroup and fills its texts; OK records that the rule was seen and hands over
/// to OKBtnClickDelegate, which starts the match.
/// </summary>
public class RivalModeRule : MonoBehaviour
{
    public Text RuleText;
    public Text PlayerScoreText;
    public GameObject playerScorePad;
    public Image OKBtnImage;

    public delegate void OKBtnClick_Event();

    public OKBtnClick_Event OKBtnClickDelegate;

    public void OnOKBtnClick()
    {
        if (TechMgr.Datastore.GameDb.OutterStageOrder == 5)
        {
            TechMgr.Datastore.GameDb.isWin5BallToPassShow = true;
        }
        else
        {
            TechMgr.Datastore.GameDb.isWin3BallToPassShow = true;
        }
        TechMgr.Datastore.SaveGameDbToDiskIfOk();

        if (OKBtnClickDelegate != null)
        {
            OKBtnClickDelegate();
        }
    }
}
