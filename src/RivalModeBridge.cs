using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rival ladder shown between matches: the current rival in the middle with its neighbours,
/// the beaten look after a win, the move to the next challenger, the retry and home buttons after
/// a lost match, the tournament entry and the pause view with its resume button. Its buttons call
/// back into the RivalModeScene above it.
/// </summary>
public class RivalModeBridge : MonoBehaviour
{
    /// <summary>
    /// Indexed by RivalData.SpriteIndex; RivalModeScene reads them for the rival's first look.
    /// </summary>
    public Sprite[] BridgeEnemySprites = new Sprite[16];
    public Sprite[] BridgeEnemyLoseSprites = new Sprite[16];

    public Image BgImage;
    public GameObject LadderGroup;
    public Text TitleText;
    public Text WordText;

    [Header("Rivals")]
    public Image PrevEnemyImage;
    public Image CurEnemyImage;
    public Image NextEnemyImage;
    public Text PrevRankText;
    public Text CurRankText;
    public Text NextRankText;
    public Text PrevNameText;
    public Text CurNameText;
    public Text NextNameText;

    [Header("Button")]
    public Image RetryBtnImage;
    public Image HomeBtnImage;
    public Image ResumeBtnImage;

    /// <summary>
    /// Rivals between the one the user scrolled to and the current one; MoveToCurRival takes 0.2 s
    /// for each.
    /// </summary>
    public int ScrollCenterDiff = 0;

    RivalModeModel model;
    RivalModeScene scene;
    bool isSetUp = false;
    bool isShown = false;
    bool isLoseView = false;
    bool isPaused = false;
    int viewIndex = 0;
    string titleBeforePause = string.Empty;
    const float SlotWidth = 400f;

    void Awake()
    {
        SetUp();
    }

    public void Init(RivalModeModel rivalModeModel)
    {
        model = rivalModeModel;
        SetUp();
        ResetOnLeaveScene();
    }

    void SetUp()
    {
        if (isSetUp)
        {
            return;
        }
        isSetUp = true;
        RivalModeScene[] scenes = GetComponentsInParent<RivalModeScene>(true);
        scene = scenes.Length > 0 ? scenes[0] : null;
        SetUpButton(RetryBtnImage, "RETRY", () => scene.OnRetryBtnCLick());
        SetUpButton(HomeBtnImage, "HOME", () => scene.OnGoHomeBtnClick());
        SetUpButton(ResumeBtnImage, "RESUME", () => scene.OnResumeBtnClick());
    }

    void SetUpButton(Image btnImage, string label, System.Action onClick)
    {
        btnImage.GetComponentInChildren<Text>().text = label;
        // A button whose image takes no raycasts ignores taps, as in Unity.
        btnImage.GetComponent<Button>().onClick.AddListener(() => {
            if (btnImage.raycastTarget && scene != null)
            {
                onClick();
            }
        });
    }

    /// <summary>
    /// The ladder after a won match: the beaten rival in the middle.
    /// </summary>
    public IEnumerator BridgeShowUp(float delay, Color color, RivalData curRival, RivalData prevRival, RivalData nextRival)
    {
        Show(color, curRival, prevRival, nextRival);
        yield return new WaitForSeconds(delay);
        SlideIn();
    }

    /// <summary>
    /// The ladder after a lost match: the rival's win word, then retry and home.
    /// </summary>
    public IEnumerator BridgeShowUpWhenLose(float delay, Color color, string rivalWinWord, RivalData curRival, RivalData prevRival, RivalData nextRival)
    {
        Show(color, curRival, prevRival, nextRival);
        WordText.text = rivalWinWord;
        isLoseView = true;
        yield return new WaitForSeconds(delay);
        SlideIn();
        yield return new WaitForSeconds(0.4f);
        if (!isPaused)
        {
            ShowButtons();
        }
    }

    /// <summary>
    /// First entry into the tournament: its first two rivals.
    /// </summary>
    public IEnumerator Tournament_BridgeShowWhenEnterGame(Color color, RivalData firstRival, RivalData secondRival)
    {
        Show(color, firstRival, null, secondRival);
        SetTitle("TOURNAMENT");
        WordText.text = "WELCOME TO THE TOURNAMENT";
        yield return null;
        SlideIn();
    }

    public void ChangeMiddleEnemyToLoseSprite(RivalData rival)
    {
        CurEnemyImage.sprite = BridgeEnemyLoseSprites[rival.SpriteIndex];
        WordText.text = "DEFEATED";
    }

    /// <summary>
    /// Scrolls one rival on from the beaten one at curIndex; the next rival takes the middle.
    /// </summary>
    public void ChangeToNextChallenger(int curIndex, RivalData nextRival)
    {
        SetTitle("NEXT CHALLENGER");
        WordText.text = string.Empty;
        LeanTween.moveLocalX(LadderGroup, -SlotWidth, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            LadderGroup.transform.localPosition = Vector3.zero;
            viewIndex = curIndex + 1;
            SetSlot(CurEnemyImage, CurRankText, CurNameText, viewIndex, nextRival);
            SetSlot(PrevEnemyImage, PrevRankText, PrevNameText, curIndex, model.GetRivalData(curIndex));
            PrevEnemyImage.sprite = BridgeEnemyLoseSprites[model.GetRivalData(curIndex).SpriteIndex];
            SetSlot(NextEnemyImage, NextRankText, NextNameText, viewIndex + 1, model.GetRivalData(viewIndex + 1));
        });
    }

    /// <summary>
    /// The user scrolls the ladder by step rivals (negative: back), within the current mode's
    /// rivals.
    /// </summary>
    public void Scroll(int step)
    {
        if (!isShown || isPaused)
        {
            return;
        }
        int index = Mathf.Clamp(viewIndex + step, FirstIndex(), LastIndex());
        if (index == viewIndex)
        {
            return;
        }
        TechMgr.Datastore.GameDb.IsBridgeScrolledByUser = true;
        LeanTween.moveLocalX(LadderGroup, -SlotWidth * (index - viewIndex), 0.2f * Mathf.Abs(index - viewIndex)).setOnComplete(() => {
            LadderGroup.transform.localPosition = Vector3.zero;
        });
        ShowAround(index);
        ScrollCenterDiff = Mathf.Abs(index - CurIndex());
    }

    /// <summary>
    /// Scrolls back to the current rival, 0.2 s per rival of ScrollCenterDiff, which stays readable
    /// until the move ends.
    /// </summary>
    public void MoveToCurRival()
    {
        HideButtons();
        if (ScrollCenterDiff == 0)
        {
            return;
        }
        int index = CurIndex();
        LeanTween.moveLocalX(LadderGroup, -SlotWidth * (index - viewIndex), ScrollCenterDiff * 0.2f).setOnComplete(() => {
            LadderGroup.transform.localPosition = Vector3.zero;
            ShowAround(index);
            ScrollCenterDiff = 0;
        });
    }

    /// <summary>
    /// Slides the ladder out; while paused it goes when the pause ends.
    /// </summary>
    public void BridgeHide()
    {
        isShown = false;
        isLoseView = false;
        if (isPaused)
        {
            return;
        }
        HideButtons();
        LeanTween.cancel(gameObject);
        LeanTween.moveLocalX(gameObject, -1500f, 0.3f).setEase(LeanTweenType.easeInSine).setOnComplete(() => {
            if (!isShown && !isPaused)
            {
                gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// The pause view over whatever shows: the current rival with resume and home. Resuming puts
    /// back the lose view's buttons, or hides the ladder if it was not up.
    /// </summary>
    public void Pause(bool pause)
    {
        if (pause && !isPaused)
        {
            isPaused = true;
            gameObject.SetActive(true);
            LeanTween.cancel(gameObject);
            gameObject.transform.localPosition = Vector3.zero;
            if (!isShown)
            {
                ShowAround(CurIndex());
                TitleText.text = TitleFor(viewIndex);
                WordText.text = string.Empty;
            }
            titleBeforePause = TitleText.text;
            TitleText.text = "PAUSED";
            RetryBtnImage.gameObject.SetActive(false);
            HomeBtnImage.gameObject.SetActive(true);
            HomeBtnImage.raycastTarget = true;
            ResumeBtnImage.gameObject.SetActive(true);
            ResumeBtnImage.raycastTarget = true;
        }
        else if (!pause && isPaused)
        {
            isPaused = false;
            TitleText.text = titleBeforePause;
            HideButtons();
            if (isLoseView)
            {
                ShowButtons();
            }
            else if (!isShown)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void ResetOnLeaveScene()
    {
        LeanTween.cancel(gameObject);
        LeanTween.cancel(LadderGroup);
        LadderGroup.transform.localPosition = Vector3.zero;
        isShown = false;
        isLoseView = false;
        isPaused = false;
        ScrollCenterDiff = 0;
        HideButtons();
        gameObject.transform.localPosition = new Vector3(1500f, 0f, 0f);
        gameObject.SetActive(false);
    }

    void Show(Color color, RivalData curRival, RivalData prevRival, RivalData nextRival)
    {
        gameObject.SetActive(true);
        if (!isPaused)
        {
            LeanTween.cancel(gameObject);
            gameObject.transform.localPosition = new Vector3(1500f, 0f, 0f);
        }
        isShown = true;
        isLoseView = false;
        ScrollCenterDiff = 0;
        BgImage.color = color;
        viewIndex = CurIndex();
        if (!isPaused)
        {
            HideButtons();
        }
        SetTitle(TitleFor(viewIndex));
        WordText.text = string.Empty;
        SetSlot(PrevEnemyImage, PrevRankText, PrevNameText, viewIndex - 1, prevRival);
        SetSlot(CurEnemyImage, CurRankText, CurNameText, viewIndex, curRival);
        SetSlot(NextEnemyImage, NextRankText, NextNameText, viewIndex + 1, nextRival);
    }

    void SlideIn()
    {
        LeanTween.moveLocalX(gameObject, 0f, 0.4f).setEase(LeanTweenType.easeOutQuint);
    }

    void ShowAround(int index)
    {
        viewIndex = index;
        SetSlot(PrevEnemyImage, PrevRankText, PrevNameText, index - 1, model.GetRivalData(index - 1));
        SetSlot(CurEnemyImage, CurRankText, CurNameText, index, model.GetRivalData(index));
        SetSlot(NextEnemyImage, NextRankText, NextNameText, index + 1, model.GetRivalData(index + 1));
    }

    /// <summary>
    /// Fills one place of the ladder; places outside the current mode's rivals stay empty.
    /// </summary>
    void SetSlot(Image image, Text rankText, Text nameText, int index, RivalData rival)
    {
        if (rival == null || index < FirstIndex() || index > LastIndex())
        {
            image.enabled = false;
            rankText.text = string.Empty;
            nameText.text = string.Empty;
            return;
        }
        image.enabled = true;
        image.sprite = BridgeEnemySprites[rival.SpriteIndex];
        // Rival ranks count down from #10 at stage 0, as the scene's name line does.
        rankText.text = index < 10 ? "#" + (10 - index) : rival.BackTextInMenu;
        nameText.text = rival.EnemyName;
    }

    void ShowButtons()
    {
        RetryBtnImage.gameObject.SetActive(true);
        RetryBtnImage.raycastTarget = true;
        HomeBtnImage.gameObject.SetActive(true);
        HomeBtnImage.raycastTarget = true;
    }

    void HideButtons()
    {
        RetryBtnImage.gameObject.SetActive(false);
        HomeBtnImage.gameObject.SetActive(false);
        ResumeBtnImage.gameObject.SetActive(false);
    }

    void SetTitle(string title)
    {
        if (isPaused)
        {
            titleBeforePause = title;
        }
        else
        {
            TitleText.text = title;
        }
    }

    string TitleFor(int index)
    {
        return index < 10 ? "RIVAL LADDER" : "TOURNAMENT";
    }

    bool IsTournament()
    {
        return Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode;
    }

    int CurIndex()
    {
        return IsTournament() ? 10 + TechMgr.Datastore.GameDb.OGTournamentStageOrder : TechMgr.Datastore.GameDb.OutterStageOrder;
    }

    int FirstIndex()
    {
        return IsTournament() ? 10 : 0;
    }

    int LastIndex()
    {
        return IsTournament() ? 15 : 9;
    }
}
