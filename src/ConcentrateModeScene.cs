/*
 * Runs a timed survival rally against a rival: the player's score is how many seconds they last
 * before missing, shown live and graded at the end. OnViewEnable initialises Core (BTCore),
 * registers five handlers on its delegates and calls Reset_EnterGame; after a chain of delayed
 * calls that starts BTCore.StartRun and the ConcentrateTimeCount coroutine. During play the
 * SetFromBall, Touch_ManA_Table, SetToBall and Touch_ManB_Table handlers set per-shot frame
 * intervals from RivalModeModel data and RoundCount, and the Lose handler starts LoseAnim.
 * LoseAnim stops the timer, stores best time, grade and retry counts in TechMgr.Datastore.GameDb
 * and shows ResultPage. The isGamePause flag, set by Pause, is polled by the coroutines between
 * steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConcentrateModeScene : BaseScene
{
	/// <summary>
	/// Core instance whose sprites, positions, sequences and delegates this scene drives; handlers
	/// are attached in OnViewEnable and detached in OnViewDisable.
	/// </summary>
	public Core BTCore;

	public RivalModeModel RivalModeModel;

	public ResultPageBase ResultPage;

	/// <summary>
	/// Round data for the shot coming toward the player, taken from RivalModeModel in SetFromBall;
	/// its MovementType and SpeedType are then overwritten there by a random roll.
	/// </summary>
	public RoundData CurRoundData;

	/// <summary>
	/// Read by SetToBall only to decide BTCore.IsSwingHard for the next shot.
	/// </summary>
	public RoundData NextRoundData;

	/// <summary>
	/// Difficulty step used as the Lerp factor RoundCount / 15 in SetFromBall and Touch_ManA_Table;
	/// raised by SetToBall, capped at 15 and sometimes lowered by 2 in SetFromBall, and zeroed on
	/// retry.
	/// </summary>
	public int RoundCount;

	/// <summary>
	/// The three intervals are recomputed from the bound fields at the start of every shot by
	/// SetFromBall, and also by SetUserSpeedByBiasPercentage.
	/// </summary>
	public float MiddleFrameInterval;

	public float PlayerSideFrameInterval;

	public float EnemySideFrameInterval;

	public float BiasPercentagePivot;

	/// <summary>
	/// Part of the index OutterStageOrder * 5 + PlayerScore used for StageRetryCount and
	/// LoadLevelProb; reset to 0 on enter, retry and leave.
	/// </summary>
	public int PlayerScore;

	/// <summary>
	/// Seconds survived in the current run; accumulated by ConcentrateTimeCount, frozen when
	/// LoseAnim stops that coroutine, and zeroed by Reset_EnterGame and Reset_Retry.
	/// </summary>
	public float ConcentrateTime;

	public GameObject ManAGroup;

	public Image BgImage;

	public Text ScoreText;

	public Text ModeText;

	/// <summary>
	/// Set by SetToBall when the player's return landed in the early timing window.
	/// </summary>
	private bool isHitSweetSpot;

	/// <summary>
	/// Becomes true only near the end of the lose animation; OnTouchPanelClick and OnRetryBtnCLick
	/// do nothing until then.
	/// </summary>
	private bool isLose;

	private bool isHitTooLate;

	/// <summary>
	/// Set when the rate-us alert reports it has closed.
	/// </summary>
	private bool isRateUsDone;

	/// <summary>
	/// Holds the id of the BGM volume tween started by PausePageHide.
	/// </summary>
	private int loseBGMId;

	[Header("Button")]
	public Image HitLeftBtnImage;

	public Image HitLeftBtnShadowImage;

	public Text HitLeftBtnText;

	[Header("Touch Panel")]
	public Image TouchPanel;

	public Image TouchBlockPanel;

	public Image GoLeftPanel;

	[Header("Pause Group")]
	public GameObject PauseGroup;

	public GameObject Pause_HomeBtnGroup;

	public Image Pause_BgImage;

	public Image Pause_HomeTouchPanel;

	public Text Pause_PauseText;

	public Image Pause_ResumeBtnImage;

	public Image Pause_HomeBtnImage;

	public Image Pause_HomeBtnShadowImage;

	public Image Pause_HomeImage;

	public string[] BgColors;

	public Sprite[] HitBtnSprites;

	/// <summary>
	/// Set by Pause; ConcentrateTimeCount stops counting while it is true, and LoseAnim waits one
	/// frame at each checkpoint where it is true.
	/// </summary>
	private bool isGamePause;

	/// <summary>
	/// Cached yield instruction reused by the coroutines, so waiting each frame needs no new
	/// allocation.
	/// </summary>
	private WaitForEndOfFrame WaitForEndOfFrameDelay = new WaitForEndOfFrame();

	private WaitForSeconds WaitFor1SecondDelay = new WaitForSeconds(1f);

	/// <summary>
	/// Starting bounds only; SetFromBall and SetUserSpeedByBiasPercentage assign their own bound
	/// values before computing from them.
	/// </summary>
	private float EnemySide_FrameIntervalUpperBound = 0.067f;

	private float EnemySide_FrameIntervalLowerBound = 0.028f;

	private float Middle_FrameIntervalUpperBound = 0.04f;

	private float Middle_FrameIntervalLowerBound = 0.02f;

	private float PlayerSide_FrameIntervalUpperBound = 0.067f;

	private float PlayerSide_FrameIntervalLowerBound = 0.027f;

	/// <summary>
	/// Id of the press-down tween, kept so LeftBtnUpAnim can cancel it.
	/// </summary>
	private int leantweenLeftBtnClickID;

	private int leantweenRightBtnClickID;

	/// <summary>
	/// Grade bands in seconds, each half-open [lowerbound, upperbound) and contiguous from 0 to
	/// 100000; GetScoreClass returns the first band that contains the time, so exactly 8.0 seconds
	/// is "B", not "C".
	/// </summary>
	private List<ScoreClassInterval> scoreClassIntervalList = new List<ScoreClassInterval>
	{
		new ScoreClassInterval
		{
			className = "D",
			lowerbound = 0f,
			upperbound = 3f,
			badgeColor = "bad83aFF",
			talkWord = "You need to focus!"
		},
		new ScoreClassInterval
		{
			className = "C",
			lowerbound = 3f,
			upperbound = 8f,
			badgeColor = "ffcb39FF",
			talkWord = "You need to focus!"
		},
		new ScoreClassInterval
		{
			className = "B",
			lowerbound = 8f,
			upperbound = 15f,
			badgeColor = "ffa750FF",
			talkWord = "You nailed it, man!"
		},
		new ScoreClassInterval
		{
			className = "A",
			lowerbound = 15f,
			upperbound = 28f,
			badgeColor = "ff9376FF",
			talkWord = "You nailed it, man!"
		},
		new ScoreClassInterval
		{
			className = "S",
			lowerbound = 28f,
			upperbound = 100000f,
			badgeColor = "ff6c9aFF",
			talkWord = "That's top 1.5%!"
		}
	};

	/// <summary>
	/// Sets field defaults; Unity may replace the public ones with serialized Inspector values
	/// after construction.
	/// </summary>
	public ConcentrateModeScene()
	{
		RoundCount = 1;
		MiddleFrameInterval = 0.023f;
		PlayerSideFrameInterval = 0.023f;
		EnemySideFrameInterval = 0.023f;
		BgColors = new string[5] { "FFCB39", "7FE0EA", "FF9376", "88D0ED", "FF8F9F" };
		// Creates five empty slots; ShowHitBtn assigns slot 0 as the hit button sprite.
		HitBtnSprites = new Sprite[5];
	}

	protected override void OnViewEnable()
	{
		// Fades background music volume from 1 to 0.15 over 4.5 seconds through a value tween
		// whose callback sets the volume on each update.
		LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, delegate(float v)
		{
			Singleton<GameMgr>.Instance.Audios.SetBGMVolume(v);
		}, 1f, 0.15f, 4.5f);
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.ConcentrateModeScene);
		// Core is initialised before the handlers are attached to its delegates.
		BTCore.Init();
		BTCore.Set_FromBall_Delegate += SetFromBall;
		BTCore.Set_ToBall_Delegate += SetToBall;
		BTCore.Lose_Delegate += Lose;
		BTCore.Touch_ManA_Table_Delegate += Touch_ManA_Table;
		BTCore.Touch_ManB_Table_Delegate += Touch_ManB_Table;
		// Back navigation stays off until the delayed calls in Reset_EnterGame turn it back on.
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.1f);
		// The sprite swap waits 0.1 seconds, the same length as the hide call above it.
		LeanTween.delayedCall(0.1f, (System.Action)delegate
		{
			Singleton<GameMgr>.Instance.Settings.ChangeSettingSpriteToPauseSprite();
		});
		Reset_ControlPanelToFitResolution();
		Reset_EnterGame();
	}

	/// <summary>
	/// Undoes OnViewEnable; because each enable adds the handlers with +=, removing them here keeps
	/// a second visit from calling each handler twice.
	/// </summary>
	protected override void OnViewDisable()
	{
		BTCore.Set_FromBall_Delegate -= SetFromBall;
		BTCore.Set_ToBall_Delegate -= SetToBall;
		BTCore.Lose_Delegate -= Lose;
		BTCore.Touch_ManA_Table_Delegate -= Touch_ManA_Table;
		BTCore.Touch_ManB_Table_Delegate -= Touch_ManB_Table;
		TechMgr.RateUs.onRateUsAlertClosedDelegate -= onRateUsAlertClosedDelegate;
		// Returns counters, the touch panel, the hit button and the pause page to their starting
		// values so the next OnViewEnable begins from the same state.
		PlayerScore = 0;
		RoundCount = 0;
		isGamePause = false;
		TouchPanel.raycastTarget = false;
		HitLeftBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
		HitLeftBtnImage.gameObject.SetActive(true);
		HitLeftBtnShadowImage.gameObject.SetActive(true);
		HitLeftBtnShadowImage.color = OGGameUtil.HexToColor("FFFFFF00");
		HitLeftBtnText.color = OGGameUtil.HexToColor("16161600");
		ScoreText.color = OGGameUtil.HexToColor("161616FF");
		ScoreText.text = "0'00";
		ModeText.color = OGGameUtil.HexToColor("161616FF");
		ResultPage.ResetOnLeaveScene();
		Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
		Pause_HomeTouchPanel.raycastTarget = false;
		Pause_ResumeBtnImage.raycastTarget = false;
		Pause_BgImage.color = OGGameUtil.HexToColor("FFCB3900");
		Pause_HomeBtnImage.color = OGGameUtil.HexToColor("16161600");
		Pause_HomeBtnShadowImage.color = OGGameUtil.HexToColor("16161600");
		Pause_HomeImage.color = OGGameUtil.HexToColor("FFFFFF00");
		Pause_ResumeBtnImage.color = OGGameUtil.HexToColor("FFFFFF00");
		Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
		PauseGroup.SetActive(value: false);
		// Stops the timer and any lose animation, then cancels every running LeanTween, including
		// the delayed calls queued by Reset_EnterGame and OnRetryBtnCLick, so none of them fire
		// after the scene is left.
		StopAllCoroutines();
		LeanTween.cancelAll();
		Singleton<GameMgr>.Instance.Settings.ResetOnLeaveScene();
		BTCore.ResetOnLeaveScene();
	}

	/// <summary>
	/// Handler for Core's Set_FromBall_Delegate: prepares the shot toward the player by moving the
	/// rival to the spot picked in SetToBall, choosing where the player must hit and setting the
	/// ball's frame interval.
	/// </summary>
	public void SetFromBall()
	{
		BTCore.ManBCurPos = BTCore.ManBNextPos;
		BTCore.SequenceState = Core.SequenceStates.From;
		// Takes the round data keyed by the current RoundCount before the clamp and random drop
		// below change it.
		CurRoundData = RivalModeModel.Level_GetRoundDataAndDelete(RoundCount);
		MiddleFrameInterval = RivalModeModel.middleFrameInterval;
		PlayerSideFrameInterval = RivalModeModel.playerSideFrameInterval;
		EnemySide_FrameIntervalUpperBound = 0.067f;
		EnemySide_FrameIntervalLowerBound = 0.024f;
		Middle_FrameIntervalUpperBound = 0.04f;
		Middle_FrameIntervalLowerBound = 0.017f;
		PlayerSide_FrameIntervalUpperBound = 0.067f;
		PlayerSide_FrameIntervalLowerBound = 0.022f;
		// Cap at 15 so RoundCount / 15 never goes past 1 in the Lerp calls.
		if (RoundCount > 15)
		{
			RoundCount = 15;
		}
		// Random.Range with int arguments excludes the maximum, so this gives 0 to 3 and lowers
		// the difficulty by two steps one time in four, never below 0.
		if (Random.Range(0, 4) == 0)
		{
			RoundCount -= 2;
			if (RoundCount < 0)
			{
				RoundCount = 0;
			}
		}
		// Places each interval 9% of the way from its lower to its upper bound: enemy 0.024 +
		// 0.043 * 0.09 = 0.02787, middle 0.017 + 0.023 * 0.09 = 0.01907, player 0.022 + 0.045 *
		// 0.09 = 0.02605.
		EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * 0.09f;
		MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * 0.09f;
		PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * 0.09f;
		// Shrinks the intervals as RoundCount rises: at RoundCount 0 middle becomes 0.01907 * 0.85
		// ≈ 0.0162; at 15 it becomes 0.01907 * 0.72 ≈ 0.0137, and the enemy side falls to 0.02787
		// * 0.48 ≈ 0.0134.
		MiddleFrameInterval *= Mathf.Lerp(0.85f, 0.72f, RoundCount / 15f);
		PlayerSideFrameInterval *= Mathf.Lerp(0.85f, 0.62f, RoundCount / 15f);
		EnemySideFrameInterval *= Mathf.Lerp(1f, 0.48f, RoundCount / 15f);
		CurRoundData.IsFromLeft = true;
		// The player's target is the ToLeft of the standing entry whose From equals the rival's
		// current spot; an entry for every rival spot is expected.
		BTCore.ManAHitPos = BTCore.ManStandingInfoList_Galaxy.Find((Core.ManStandingInfo x) => x.From == BTCore.ManBCurPos).ToLeft;
		// Random.Range(0, 11) yields 0 to 10, so a slow ball comes one time in eleven; every other
		// ball is fast with the ImpulseEaseOut speed type.
		if (Random.Range(0, 11) == 1)
		{
			CurRoundData.MovementType = MovementType.Slow;
		}
		else
		{
			CurRoundData.MovementType = MovementType.Fast;
			CurRoundData.SpeedType = SpeedType.ImpulseEaseOut;
		}
		if (CurRoundData.MovementType == MovementType.Slow)
		{
			// Sequence and trail names are built from the two positions, e.g. rival at "B1" and
			// target "A2" gives "From-B1-A2-Slow Image"; the fast branch uses the same pattern
			// without "-Slow".
			BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
			BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + "-Slow Image");
			// Slow ball uses two chained tweens: the interval rises from 0.4 * Middle to Middle
			// over 6 * Middle seconds, then moves to 0.024 over 5 * Middle seconds; at RoundCount
			// 0 that is about 0.0065 to 0.0162 over 0.097 s, then to 0.024 over 0.081 s.
			LeanTween.value(base.gameObject, delegate(float obj)
			{
				BTCore.SetFromBallFrameInterval(obj);
			}, MiddleFrameInterval * 0.4f, MiddleFrameInterval, MiddleFrameInterval * 6f).setOnComplete((System.Action)delegate
			{
				LeanTween.value(base.gameObject, delegate(float obj)
				{
					BTCore.SetFromBallFrameInterval(obj);
				}, MiddleFrameInterval, 0.024f, MiddleFrameInterval * 5f);
			});
		}
		else
		{
			BTCore.ChangeTrailImage("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
			BTCore.ChangeSequence("From-" + BTCore.ManBCurPos + "-" + BTCore.ManAHitPos + " Image");
			if (CurRoundData.SpeedType == SpeedType.ImpulseEaseOut)
			{
				// Fast ball starts at between 0.4 and 0.22 of MiddleFrameInterval by RoundCount,
				// and PlayerSideFrameInterval is cut to 0.7 to 0.62 of itself here, before
				// Touch_ManA_Table reads it.
				BTCore.SetFromBallFrameInterval(Mathf.Lerp(MiddleFrameInterval * 0.4f, MiddleFrameInterval * 0.22f, RoundCount / 15f));
				PlayerSideFrameInterval = Mathf.Lerp(PlayerSideFrameInterval * 0.7f, PlayerSideFrameInterval * 0.62f, RoundCount / 15f);
			}
		}
	}

	/// <summary>
	/// Handler for Core's Set_ToBall_Delegate: counts the returned shot, picks the rival's next
	/// spot and sets the return ball's frame interval according to how early the player hit.
	/// </summary>
	public void SetToBall()
	{
		RoundCount++;
		NextRoundData = RivalModeModel.Level_GetNextRoundData();
		// The rival's next spot is the ToRight of the entry for the player's hit spot; SetFromBall
		// copies it into ManBCurPos on the next shot.
		BTCore.ManBNextPos = BTCore.ManStandingInfoList_Galaxy.Find((Core.ManStandingInfo x) => x.From == BTCore.ManAHitPos).ToRight;
		// Hard swing is off only when the next ball is slow and the rival is not heading to "B3".
		if (NextRoundData.MovementType == MovementType.Slow && BTCore.ManBNextPos != "B3")
		{
			BTCore.IsSwingHard = false;
		}
		else
		{
			BTCore.IsSwingHard = true;
		}
		BTCore.ChangeTrailImage("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
		BTCore.ChangeSequence("To-" + BTCore.ManAHitPos + "-" + BTCore.ManBNextPos + " Image");
		// Sweet spot is a hit whose current sprite index is below hitBackStartFrame + 6; with
		// hitBackStartFrame 10, index 15 counts and index 16 does not. A sweet hit gets 0.4 of the
		// model's middle interval instead of 0.7, plus a sound effect.
		if (BTCore.curSpriteIndex_Getter < BTCore.hitBackStartFrame + 6)
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.4f);
			isHitSweetSpot = true;
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.ManAUseForce);
		}
		else
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 0.7f);
			isHitSweetSpot = false;
		}
	}

	/// <summary>
	/// Started by name so OnTouchPanelClick can stop it with StopCoroutine("LoseAnim").
	/// </summary>
	public void Lose()
	{
		StartCoroutine("LoseAnim");
	}

	/// <summary>
	/// Handler for Core's Touch_ManA_Table_Delegate. Fast example at RoundCount 0: PlayerSide
	/// 0.02605 * 0.85 = 0.0221, * 0.7 in SetFromBall = 0.0155, * 0.7 here gives an interval of
	/// about 0.0109; a slow ball uses 1.5 to 1.1 times PlayerSide instead.
	/// </summary>
	public void Touch_ManA_Table()
	{
		if (CurRoundData.MovementType == MovementType.Slow)
		{
			BTCore.SetFromBallFrameInterval(Mathf.Lerp(PlayerSideFrameInterval * 1.5f, PlayerSideFrameInterval * 1.1f, RoundCount / 15f));
		}
		else
		{
			BTCore.SetFromBallFrameInterval(Mathf.Lerp(PlayerSideFrameInterval * 0.7f, PlayerSideFrameInterval * 0.5f, RoundCount / 15f));
		}
	}

	/// <summary>
	/// Handler for Core's Touch_ManB_Table_Delegate; sets the return ball to 1.1 times the model's
	/// middle frame interval.
	/// </summary>
	public void Touch_ManB_Table()
	{
		if (isHitSweetSpot)
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
		}
		else
		{
			BTCore.SetToBallFrameInterval(RivalModeModel.middleFrameInterval * 1.1f);
		}
	}

	public void Revive_VideoReward()
	{
		StartCoroutine("ReviveAnim");
	}

	public void Revive_NoThanksClick()
	{
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.RivalModeScene);
	}

	/// <summary>
	/// Both arguments are ignored; only the fact that the alert closed is kept.
	/// </summary>
	public void onRateUsAlertClosedDelegate(bool isYes, bool isIncent)
	{
		isRateUsDone = true;
	}

	/// <summary>
	/// Swings from the current position, without the moves GoLeft and GoRight make first.
	/// </summary>
	public void OnBtnClick()
	{
		BTCore.ManASwing();
	}

	/// <summary>
	/// Lose sequence: freeze visuals and timer, show the lose and win poses, record retries, show
	/// an interstitial, then update the best score and show the result page. Each pause check waits
	/// a single frame only, not until the game resumes.
	/// </summary>
	private IEnumerator LoseAnim()
	{
		if (isGamePause)
		{
			yield return WaitForEndOfFrameDelay;
		}
		// Retry counters are raised before any waiting, so they are recorded even if the sequence
		// is stopped early by OnTouchPanelClick.
		TechMgr.Datastore.GameDb.ConcentrateData.RetryCount++;
		Singleton<GameMgr>.Instance.numOfAttempt_endless++;
		HideHitBtnImmidiatly();
		// Stopping the timer by name works because it is started by name; ConcentrateTime keeps
		// the survived time from here on.
		StopCoroutine("ConcentrateTimeCount");
		Singleton<GameMgr>.Instance.canBack = false;
		Singleton<GameMgr>.Instance.Settings.SettingBtnHide(0.2f);
		BTCore.TableImage.sprite = BTCore.BlackTableSprite;
		BTCore.ManBImage.sprite = BTCore.BlackSwingSequence[0];
		BTCore.SetLoseBallFrameInterval(0.07f);
		// If the player is mid-swing the current frame is left alone; the swing continues with the
		// black sequence assigned below.
		if (!BTCore.IsInSwingColddown)
		{
			BTCore.ManAImage.sprite = BTCore.BlackSwingSequence[0];
		}
		BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
		BTCore.BallTrailImageTmp.color = Color.white;
		ScoreText.color = Color.white;
		BgImage.color = OGGameUtil.HexToColor("161616FF");
		ModeText.color = Color.white;
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Lose);
		BTCore.ManASurpriseImage.enabled = true;
		LeanTween.scale(BTCore.ManASurpriseImage.gameObject, new Vector3(3f, 2.4f, 0f), 0.3f).setEase(LeanTweenType.easeOutBounce);
		yield return new WaitForSeconds(0.7f);
		if (isGamePause)
		{
			yield return WaitForEndOfFrameDelay;
		}
		TouchBlockEnable(block: true);
		// Places ManA's lose image by the player's spot; A2 and A3 share one position, and any
		// other value leaves the image where it was.
		switch (BTCore.ManACurPos)
		{
		case "A1":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(-331f * Singleton<GameMgr>.Instance.UIScaleFactor, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
			break;
		case "A2":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
			break;
		case "A3":
			BTCore.ManAWinLoseImage.transform.localPosition = new Vector3(0f, -424.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
			break;
		}
		// Places ManB's win image the same way; B2 and B3 share one position.
		switch (BTCore.ManBCurPos)
		{
		case "B1":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(404.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
			break;
		case "B2":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
			break;
		case "B3":
			BTCore.ManBWinLoseImage.transform.localPosition = new Vector3(49.3f * Singleton<GameMgr>.Instance.UIScaleFactor, 253.5f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
			break;
		}
		BTCore.ManAImage.enabled = false;
		BTCore.ManAA3Image.enabled = false;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAWinLoseImage.sprite = BTCore.BlackManLoseSprite;
		BTCore.ManBWinLoseImage.sprite = BTCore.BlackManWinSprite;
		BTCore.ManAWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
		BTCore.ManBWinLoseImage.color = new Color(1f, 1f, 1f, 1f);
		BTCore.ManBWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.SetNativeSize();
		BTCore.ManAWinLoseImage.enabled = true;
		BTCore.ManBWinLoseImage.enabled = true;
		BTCore.ManASurpriseImage.enabled = false;
		if (isGamePause)
		{
			yield return WaitForEndOfFrameDelay;
		}
		// Makes the rival's win image hop 50 units up and back.
		LeanTween.moveLocalY(BTCore.ManBWinLoseImage.gameObject, BTCore.ManBWinLoseImage.rectTransform.localPosition.y + 50f, 0.07f).setLoopPingPong(2);
		// From here a tap or the retry button can restart play.
		isLose = true;
		// Index combines stage and score, e.g. OutterStageOrder 2 with PlayerScore 0 adds to slot
		// 10.
		TechMgr.Datastore.GameDb.StageRetryCount[TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore]++;
		yield return new WaitForSeconds(0.5f);
		if (isGamePause)
		{
			yield return WaitForEndOfFrameDelay;
		}
		Singleton<GameMgr>.Instance.ShowInterStitialWithCondition_Endless();
		yield return new WaitForSeconds(0.5f);
		if (isGamePause)
		{
			yield return WaitForEndOfFrameDelay;
		}
		ResultPage.gameObject.SetActive(value: true);
		// The first run stores its time and grade unconditionally; later runs replace them only
		// when the new time is strictly greater.
		if (TechMgr.Datastore.GameDb.ConcentrateData.HasPlay)
		{
			if (ConcentrateTime > TechMgr.Datastore.GameDb.ConcentrateData.BestScore)
			{
				TechMgr.Datastore.GameDb.ConcentrateData.BestScore = ConcentrateTime;
				TechMgr.Datastore.GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
				TechMgr.Datastore.GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
			}
		}
		else
		{
			TechMgr.Datastore.GameDb.ConcentrateData.BestScore = ConcentrateTime;
			TechMgr.Datastore.GameDb.ConcentrateData.HasPlay = true;
			TechMgr.Datastore.GameDb.ConcentrateData.ScoreClass = GetScoreClass(ConcentrateTime).className;
			TechMgr.Datastore.GameDb.ConcentrateData.BadgeColor = GetScoreClass(ConcentrateTime).badgeColor;
		}
		Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.ConcentrateModeScene_Retry);
		ScoreClassInterval classInfo = GetScoreClass(ConcentrateTime);
		LeanTween.textColor(ModeText.rectTransform, OGGameUtil.HexToColor("161616FF"), 0.2f);
		// Times are shown with one decimal and an apostrophe for the point, e.g. 12.36 seconds
		// becomes "12.4" then "12'4".
		ResultPage.ShowResultPage(string.Format("{0:F1}", ConcentrateTime).Replace(".", "'"), string.Format("{0:F1}", TechMgr.Datastore.GameDb.ConcentrateData.BestScore).Replace(".", "'"), classInfo.className, classInfo.badgeColor, classInfo.talkWord);
		// Saved after all best-score and retry fields have been written.
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
	}

	private IEnumerator WinAnim()
	{
		yield return null;
	}

	private IEnumerator ReviveAnim()
	{
		yield return null;
	}

	private IEnumerator ShareSceneCloseAnim()
	{
		yield return null;
	}

	/// <summary>
	/// Toggles both the panel's GameObject and its Image component together.
	/// </summary>
	public void TouchBlockEnable(bool block)
	{
		TouchBlockPanel.gameObject.SetActive(block);
		TouchBlockPanel.enabled = block;
	}

	/// <summary>
	/// Sets the three intervals from the player's saved bias and stage: each starts
	/// UserBiasPercentage of the way from its lower to its upper bound, then is multiplied by a
	/// factor chosen by UserLevelType and OutterStageOrder. UserLevelType outside 1 to 4, or a
	/// stage of 10 or more, leaves the intervals unscaled.
	/// </summary>
	public void SetUserSpeedByBiasPercentage()
	{
		EnemySide_FrameIntervalUpperBound = 0.067f;
		EnemySide_FrameIntervalLowerBound = 0.024f;
		Middle_FrameIntervalUpperBound = 0.04f;
		Middle_FrameIntervalLowerBound = 0.017f;
		PlayerSide_FrameIntervalUpperBound = 0.067f;
		PlayerSide_FrameIntervalLowerBound = 0.022f;
		EnemySideFrameInterval = EnemySide_FrameIntervalLowerBound + (EnemySide_FrameIntervalUpperBound - EnemySide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
		MiddleFrameInterval = Middle_FrameIntervalLowerBound + (Middle_FrameIntervalUpperBound - Middle_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
		PlayerSideFrameInterval = PlayerSide_FrameIntervalLowerBound + (PlayerSide_FrameIntervalUpperBound - PlayerSide_FrameIntervalLowerBound) * TechMgr.Datastore.GameDb.UserBiasPercentage;
		switch (TechMgr.Datastore.GameDb.UserLevelType)
		{
		case 1:
			// Stages 0 to 2 interpolate over step OutterStageOrder * 5 + PlayerScore of 15; stage
			// 1 with score 0 gives t = 5 / 15, so the middle factor is Lerp(1, 0.88, 0.333) =
			// 0.96.
			if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
			{
				MiddleFrameInterval *= BiasFormula(1f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
			{
				// Stages 3 and 4 subtract 15 and spread over 30: stage 3 with score 0 gives t = 0
				// and a middle factor of 0.88, stage 4 gives t = 5 / 30.
				MiddleFrameInterval *= BiasFormula(0.88f, 0.8f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				PlayerSideFrameInterval *= BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
				EnemySideFrameInterval *= BiasFormula(1.2f, 0.9f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
			{
				// Stages 5 and 6 subtract 25 and spread over 40: stage 6 with score 0 gives t =
				// 0.125, so the middle factor is Lerp(0.8, 0.71, 0.125) ≈ 0.789.
				MiddleFrameInterval *= BiasFormula(0.8f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25f, 40f);
				PlayerSideFrameInterval *= BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25f, 40f);
				EnemySideFrameInterval *= BiasFormula(0.9f, 0.71f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 25f, 40f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
			{
				// Stages 7 to 9 use fixed multipliers instead of interpolation.
				MiddleFrameInterval *= 0.69f;
				PlayerSideFrameInterval *= 0.7f;
				EnemySideFrameInterval *= 0.72f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
			{
				MiddleFrameInterval *= 0.66f;
				PlayerSideFrameInterval *= 0.68f;
				EnemySideFrameInterval *= 0.72f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
			{
				MiddleFrameInterval *= 0.64f;
				PlayerSideFrameInterval *= 0.64f;
				EnemySideFrameInterval *= 0.72f;
			}
			break;
		// Level 2 eases the middle interval less than level 1, ending at 0.92 instead of 0.88 in
		// the first stages.
		case 2:
			if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
			{
				MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
			{
				MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
				EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
			{
				// Here 45 is subtracted: stage 5 with score 0 gives t = (25 - 45) / 40 = -0.5,
				// which Mathf.Lerp clamps to 0, so the start factors 0.88 and 0.95 apply.
				MiddleFrameInterval *= BiasFormula(0.88f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
				PlayerSideFrameInterval *= BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
				EnemySideFrameInterval *= BiasFormula(0.95f, 0.74f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
			{
				MiddleFrameInterval *= 0.73f;
				PlayerSideFrameInterval *= 0.7f;
				EnemySideFrameInterval *= 0.72f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
			{
				MiddleFrameInterval *= 0.66f;
				PlayerSideFrameInterval *= 0.68f;
				EnemySideFrameInterval *= 0.72f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
			{
				MiddleFrameInterval *= 0.64f;
				PlayerSideFrameInterval *= 0.64f;
				EnemySideFrameInterval *= 0.72f;
			}
			break;
		// Levels 3 and 4 use the same factors, except that level 4 ends the enemy side at 0.76 in
		// stages 5 and 6.
		case 3:
			if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
			{
				MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
			{
				MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
				EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
			{
				MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
				PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
				EnemySideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
			{
				MiddleFrameInterval *= 0.76f;
				PlayerSideFrameInterval *= 0.76f;
				EnemySideFrameInterval *= 0.76f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
			{
				MiddleFrameInterval *= 0.68f;
				PlayerSideFrameInterval *= 0.68f;
				EnemySideFrameInterval *= 0.74f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
			{
				MiddleFrameInterval *= 0.64f;
				PlayerSideFrameInterval *= 0.64f;
				EnemySideFrameInterval *= 0.72f;
			}
			break;
		case 4:
			if (TechMgr.Datastore.GameDb.OutterStageOrder < 3)
			{
				MiddleFrameInterval *= BiasFormula(1f, 0.92f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				PlayerSideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
				EnemySideFrameInterval *= BiasFormula(1.6f, 1.2f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore, 15f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 3 && TechMgr.Datastore.GameDb.OutterStageOrder < 5)
			{
				MiddleFrameInterval *= BiasFormula(0.92f, 0.88f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15, 30f);
				PlayerSideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
				EnemySideFrameInterval *= BiasFormula(1.2f, 0.95f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 15f, 30f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder >= 5 && TechMgr.Datastore.GameDb.OutterStageOrder < 7)
			{
				MiddleFrameInterval *= BiasFormula(0.88f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
				PlayerSideFrameInterval *= BiasFormula(0.95f, 0.78f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
				EnemySideFrameInterval *= BiasFormula(0.95f, 0.76f, TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore - 45f, 40f);
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 7)
			{
				MiddleFrameInterval *= 0.76f;
				PlayerSideFrameInterval *= 0.76f;
				EnemySideFrameInterval *= 0.76f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8)
			{
				MiddleFrameInterval *= 0.68f;
				PlayerSideFrameInterval *= 0.68f;
				EnemySideFrameInterval *= 0.74f;
			}
			else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9)
			{
				MiddleFrameInterval *= 0.64f;
				PlayerSideFrameInterval *= 0.64f;
				EnemySideFrameInterval *= 0.72f;
			}
			break;
		}
	}

	/// <summary>
	/// Sorts the player into four levels by tutorial retries plus retries in slot 0: at most 1
	/// gives level 1 with bias 0.3, 2 gives level 2 with 0.45, 3 gives level 3 with 0.45, and 4 or
	/// more gives level 4 with 0.7. A higher bias places intervals nearer their upper bounds.
	/// </summary>
	public void SetUserLevel()
	{
		int totalRetryCount = TechMgr.Datastore.GameDb.Tutorial_RetryCount + TechMgr.Datastore.GameDb.StageRetryCount[0];
		if (totalRetryCount <= 1)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 1;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.3f;
		}
		else if (totalRetryCount > 1 && totalRetryCount <= 2)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 2;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
		}
		else if (totalRetryCount > 2 && totalRetryCount <= 3)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 3;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.45f;
		}
		else if (totalRetryCount > 3)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 4;
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.7f;
		}
		TechMgr.Datastore.SaveGameDbToDiskIfOk();
	}

	/// <summary>
	/// Recomputes the bias from the pivot: level 0 past stage 2 becomes level 2, the pivot is
	/// capped for stages 7 to 9, the level's base bias is reduced in proportion to the pivot, and
	/// the result is held above a floor.
	/// </summary>
	public void ChangeUserBiasPercentage()
	{
		if (TechMgr.Datastore.GameDb.OutterStageOrder > 2 && TechMgr.Datastore.GameDb.UserLevelType == 0)
		{
			TechMgr.Datastore.GameDb.UserLevelType = 2;
		}
		// Caps the pivot at 15, 13 or 11 for stages 7, 8 and 9; other stages keep it as stored.
		if (TechMgr.Datastore.GameDb.OutterStageOrder == 7 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 15f)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 15f;
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder == 8 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 13f)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 13f;
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder == 9 && TechMgr.Datastore.GameDb.BiasPercentagePivot > 11f)
		{
			TechMgr.Datastore.GameDb.BiasPercentagePivot = 11f;
		}
		// Bias drops linearly with the pivot, e.g. level 2 with pivot 10 gives
		// Middle_BiasPercentage - 10 / 4 * 0.03 = Middle_BiasPercentage - 0.075.
		if (TechMgr.Datastore.GameDb.UserLevelType == 1)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Fast_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 5) * 0.025f;
		}
		else if (TechMgr.Datastore.GameDb.UserLevelType == 2)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Middle_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4) * 0.03f;
		}
		else if (TechMgr.Datastore.GameDb.UserLevelType == 3)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.MiddleHigh_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4) * 0.03f;
		}
		else if (TechMgr.Datastore.GameDb.UserLevelType == 4)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = TechMgr.Datastore.GameDb.Slow_BiasPercentage - (TechMgr.Datastore.GameDb.BiasPercentagePivot / 4) * 0.027f;
		}
		// Floors: level 4 never goes below 0.095; other levels go no lower than 0.09 through stage
		// 9, 0.091 for stages 10 to 15 and 0.09 after that. Level 0 skips the formula but is still
		// floored.
		if (TechMgr.Datastore.GameDb.UserLevelType == 4)
		{
			if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.095f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.095f;
			}
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder <= 9)
		{
			if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
			}
		}
		else if (TechMgr.Datastore.GameDb.OutterStageOrder > 9 && TechMgr.Datastore.GameDb.OutterStageOrder < 16)
		{
			if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.091f)
			{
				TechMgr.Datastore.GameDb.UserBiasPercentage = 0.091f;
			}
		}
		else if (TechMgr.Datastore.GameDb.UserBiasPercentage < 0.09f)
		{
			TechMgr.Datastore.GameDb.UserBiasPercentage = 0.09f;
		}
	}

	/// <summary>
	/// Interpolates by the fraction curstep / totalstep, which Mathf.Lerp clamps to 0..1; (1, 0.88,
	/// 5, 15) gives 0.96.
	/// </summary>
	public float BiasFormula(float startValue, float endvalue, float curstep, float totalstep)
	{
		return Mathf.Lerp(startValue, endvalue, curstep / totalstep);
	}

	/// <summary>
	/// Shows the pause page: the group is activated, then a frame later its colors are set and the
	/// buttons shrunk to zero, then the text fades in and the buttons pop in with staggered elastic
	/// scales.
	/// </summary>
	public IEnumerator PausePageShow()
	{
		PauseGroup.SetActive(value: true);
		yield return new WaitForEndOfFrame();
		Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
		Pause_BgImage.color = OGGameUtil.HexToColor("FFCB39ED");
		Pause_HomeBtnShadowImage.color = new Color(0f, 0f, 0f, 0.25f);
		Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
		Pause_HomeImage.color = Color.white;
		// Scale zero is the start point of the elastic pop-in tweens below.
		Pause_HomeBtnGroup.transform.localScale = Vector3.zero;
		Pause_ResumeBtnImage.rectTransform.localScale = Vector3.zero;
		Pause_PauseText.color = OGGameUtil.HexToColor("16161600");
		Pause_HomeBtnImage.color = OGGameUtil.HexToColor("161616FF");
		Pause_HomeImage.color = Color.white;
		Pause_ResumeBtnImage.color = new Color(1f, 1f, 1f, 1f);
		Pause_PauseText.enabled = true;
		yield return new WaitForEndOfFrame();
		LeanTween.textAlpha(Pause_PauseText.rectTransform, 1f, 0.35f);
		yield return new WaitForSeconds(0.08f);
		LeanTween.scale(Pause_HomeBtnGroup, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
		yield return new WaitForSeconds(0.05f);
		// The resume button grows to UIScaleFactor, then pulses between that and 1.05 times it
		// with an endless ping-pong loop (-1) until PausePageHide cancels it.
		LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor, 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete((System.Action)delegate
		{
			LeanTween.scale(Pause_ResumeBtnImage.gameObject, Vector3.one * 1.05f * Singleton<GameMgr>.Instance.UIScaleFactor, 1f).setEase(LeanTweenType.easeInSine).setLoopPingPong(-1);
		});
		yield return new WaitForSeconds(0.5f);
		// Buttons accept input only after the pop-in, about 0.63 seconds after the page appears.
		Pause_ResumeBtnImage.raycastTarget = true;
		Pause_HomeTouchPanel.raycastTarget = true;
	}

	public IEnumerator PausePageHide()
	{
		// Ends the resume button's pulse; the next PausePageShow starts it again.
		LeanTween.cancel(Pause_ResumeBtnImage.gameObject);
		// The settings button stays off for the fade and is turned back on once the group is
		// hidden.
		Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = false;
		Pause_HomeTouchPanel.raycastTarget = false;
		Pause_ResumeBtnImage.raycastTarget = false;
		LeanTween.alpha(Pause_BgImage.rectTransform, 0f, 0.25f);
		LeanTween.alpha(Pause_HomeBtnImage.rectTransform, 0f, 0.25f);
		LeanTween.alpha(Pause_HomeBtnShadowImage.rectTransform, 0f, 0.25f);
		LeanTween.alpha(Pause_HomeImage.rectTransform, 0f, 0.25f);
		LeanTween.alpha(Pause_ResumeBtnImage.rectTransform, 0f, 0.25f);
		LeanTween.textAlpha(Pause_PauseText.rectTransform, 0f, 0.25f);
		// Lowers background music from its current volume to 0.15 over 2.5 seconds; the tween id
		// is kept in loseBGMId.
		loseBGMId = LeanTween.value(Singleton<GameMgr>.Instance.Audios.gameObject, delegate(float v)
		{
			Singleton<GameMgr>.Instance.Audios.SetBGMVolume(v);
		}, Singleton<GameMgr>.Instance.Audios.BGMVolume(), 0.15f, 2.5f).id;
		// The 0.3 second wait outlasts the 0.25 second fades, so the group is deactivated only
		// after they finish.
		yield return new WaitForSeconds(0.3f);
		Singleton<GameMgr>.Instance.Settings.SettingBtnTouchPanel.enabled = true;
		PauseGroup.SetActive(value: false);
	}

	/// <summary>
	/// Adds the frame's deltaTime once per frame and shows it with the default F precision and an
	/// apostrophe, e.g. 3.456 shows as "3'46". While paused it yields frames without adding time.
	/// </summary>
	public IEnumerator ConcentrateTimeCount()
	{
		while (true)
		{
			ConcentrateTime += Time.deltaTime;
			while (isGamePause)
			{
				yield return WaitForEndOfFrameDelay;
			}
			ScoreText.text = string.Format("{0:F}", ConcentrateTime).Replace(".", "'");
			yield return WaitForEndOfFrameDelay;
		}
	}

	/// <summary>
	/// Quick restart by tapping after a loss: stops LoseAnim wherever it is, restores normal
	/// sprites and positions, resets RoundCount, rebuilds the level sequence, restarts Core with
	/// StartRun(false) and shows the hit button after 0.25 seconds. It does not reset
	/// ConcentrateTime or restart the timer.
	/// </summary>
	public void OnTouchPanelClick()
	{
		if (!isLose)
		{
			return;
		}
		StopCoroutine("LoseAnim");
		LeanTween.cancel(BTCore.MissHitInfoText.gameObject);
		LeanTween.cancel(BTCore.TapToRestartText.gameObject);
		BTCore.BallTrailImageTmp.enabled = false;
		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManBImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManAImage.rectTransform.transform.localPosition = new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
		BTCore.ManBImage.rectTransform.transform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
		BTCore.BallTrailImageTmp.color = Color.black;
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
		BTCore.TapToRestartText.color = new Color(1f, 1f, 1f, 0f);
		RoundCount = 0;
		RivalModeModel.RemakeLevelGroupSequence();
		BTCore.StopRun();
		BTCore.StartRun(false);
		LeanTween.delayedCall(0.25f, (System.Action)delegate
		{
			ShowHitBtn(1f);
		});
		TouchPanel.raycastTarget = false;
	}

	/// <summary>
	/// Clears isLose first so a second press does nothing. Timeline: at 1 s settings show and Core
	/// restarts; at 1.2 s the scene state and back button are restored; at 3.35 s the timer
	/// restarts, the hit button appears, touch is unblocked and the rival's first-look image hops
	/// once before the normal rival image replaces it.
	/// </summary>
	public void OnRetryBtnCLick()
	{
		if (isLose)
		{
			isLose = false;
			Singleton<GameMgr>.Instance.canBack = false;
			Reset_Retry();
			BTCore.StopRun();
			LeanTween.delayedCall(1f, (System.Action)delegate
			{
				Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.2f);
				LeanTween.delayedCall(0.2f, (System.Action)delegate
				{
					Singleton<GameMgr>.Instance.SetCurScene(GameMgr.SceneEnum.ConcentrateModeScene);
					Singleton<GameMgr>.Instance.canBack = true;
				});
				BTCore.StartRun(true);
				TouchPanel.raycastTarget = false;
				GoLeftPanel.enabled = true;
				LeanTween.delayedCall(2.35f, (System.Action)delegate
				{
					StartCoroutine("ConcentrateTimeCount");
					ShowHitBtn(1f);
					TouchBlockEnable(block: false);
					LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete((System.Action)delegate
					{
						BTCore.ManBFirstLookImage.enabled = false;
						BTCore.ManBImage.enabled = true;
					});
				});
			});
		}
	}

	public void OnResumeBtnClick()
	{
		// Turns off the button's raycasts at once so one tap reaches the settings handler only
		// once.
		Pause_ResumeBtnImage.raycastTarget = false;
		Singleton<GameMgr>.Instance.Settings.OnSettingBtnDown();
	}

	public void OnGoHomeBtnClick()
	{
		Singleton<GameMgr>.Instance.Settings.OnHomeBtnDown();
	}

	public void OnModeChangeBtnClick()
	{
		Singleton<GameMgr>.Instance.EndlessModeListGroup.SetActive(value: true);
		Singleton<GameMgr>.Instance.EndlessModeListGroup.GetComponent<EndlessController>().ShowEndlessModeList();
	}

	public void Result_OnModeBtnClick()
	{
	}

	/// <summary>
	/// Moves the player to the left spot A1 and swings. The swing cooldown flag blocks new input
	/// until it is cleared; after a loss the black swing sequence is used. From A2 or A3 the sprite
	/// slides over 0.05 seconds and the swing starts when the slide ends, while ManACurPos changes
	/// at once.
	/// </summary>
	public void GoLeft()
	{
		if (BTCore.IsInSwingColddown)
		{
			return;
		}
		BTCore.IsInSwingColddown = true;
		if (BTCore.SequenceState == Core.SequenceStates.Lose)
		{
			BTCore.ManASwingSequenceTmp = BTCore.BlackSwingSequence;
		}
		else
		{
			BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		}
		switch (BTCore.ManACurPos)
		{
		case "A1":
			BTCore.ManACurPos = "A1";
			BTCore.ManASwing();
			break;
		case "A2":
			BTCore.ManACurPos = "A1";
			LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((System.Action)delegate
			{
				BTCore.ManASwing();
			});
			break;
		case "A3":
			BTCore.ManACurPos = "A1";
			LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((System.Action)delegate
			{
				BTCore.ManASwing();
			});
			break;
		}
	}

	/// <summary>
	/// Moves right to the centre spot, labelled "A3" when the target is A3 and "A2" otherwise. Only
	/// a move from A1 needs a slide; A2 and A3 share the centre position, so from there only the
	/// label changes before the swing. Unlike GoLeft it does not choose a swing sequence.
	/// </summary>
	public void GoRight()
	{
		if (BTCore.IsInSwingColddown)
		{
			return;
		}
		BTCore.IsInSwingColddown = true;
		switch (BTCore.ManACurPos)
		{
		case "A1":
			if (BTCore.ManAHitPos == "A3")
			{
				BTCore.ManACurPos = "A3";
				LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((System.Action)delegate
				{
					BTCore.ManASwing();
				});
			}
			else
			{
				BTCore.ManACurPos = "A2";
				LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(0f, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack).setOnComplete((System.Action)delegate
				{
					BTCore.ManASwing();
				});
			}
			break;
		case "A2":
			if (BTCore.ManAHitPos == "A3")
			{
				BTCore.ManACurPos = "A3";
				BTCore.ManASwing();
			}
			else
			{
				BTCore.ManACurPos = "A2";
				BTCore.ManASwing();
			}
			break;
		case "A3":
			if (BTCore.ManAHitPos == "A2")
			{
				BTCore.ManACurPos = "A2";
				BTCore.ManASwing();
			}
			else
			{
				BTCore.ManACurPos = "A3";
				BTCore.ManASwing();
			}
			break;
		}
	}

	/// <summary>
	/// Returns both players to A1 and B1 with normal sprites and full opacity and zeroes the score;
	/// ManB is both tweened and set directly, so it lands there at once.
	/// </summary>
	public void Reset_WinGame()
	{
		PlayerScore = 0;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManAImage.color = new Color(1f, 1f, 1f, 1f);
		BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
		BTCore.ManAImage.enabled = true;
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
		LeanTween.moveLocal(BTCore.ManBImage.gameObject, new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
	}

	/// <summary>
	/// Same position and sprite reset as Reset_WinGame, but the score stays and the ball trail is
	/// hidden.
	/// </summary>
	public void Reset_WinBall()
	{
		BTCore.BallTrailImageTmp.enabled = false;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManAImage.enabled = true;
		BTCore.ManBImage.enabled = true;
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
	}

	/// <summary>
	/// Full restore for a retry: normal visuals, A1 and B1 positions, result page closed, score,
	/// rounds and time zeroed, background color restored.
	/// </summary>
	public void Reset_Retry()
	{
		BTCore.SequenceState = Core.SequenceStates.From;
		BTCore.ManAImage.enabled = true;
		BTCore.ManAWinLoseImage.enabled = false;
		BTCore.ManBWinLoseImage.enabled = false;
		BTCore.ManASwingSequenceTmp = BTCore.NormalSwingSequence;
		BTCore.TableImage.sprite = BTCore.NormalTableSprite;
		BTCore.ManAImage.sprite = BTCore.NormalSwingSequence[0];
		BTCore.ManBImage.sprite = BTCore.NormalSwingSequence[0];
		LeanTween.moveLocal(BTCore.ManAImage.gameObject, new Vector3(-387.6f * Singleton<GameMgr>.Instance.UIScaleFactor, -240f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f), 0.05f).setEase(LeanTweenType.easeOutBack);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
		BTCore.BallTrailImageTmp.color = Color.black;
		BTCore.ManACurPos = "A1";
		BTCore.ManBCurPos = "B1";
		BTCore.ManAHitPos = "A1";
		BTCore.MissHitInfoText.color = OGGameUtil.HexToColor("16161600");
		BTCore.gameObject.transform.localScale = Vector3.one;
		BTCore.ManBFirstLookImage.enabled = true;
		ResultPage.CloseAndReset();
		PlayerScore = 0;
		RoundCount = 0;
		ConcentrateTime = 0f;
		ScoreText.text = "0'00";
		BgImage.color = OGGameUtil.HexToColor("FFCB39");
		ScoreText.color = OGGameUtil.HexToColor("161616FF");
		ModeText.color = OGGameUtil.HexToColor("161616FF");
		// PlayerScore was just zeroed, so this loads level OutterStageOrder * 5 + 1, e.g. level 11
		// for stage 2.
		RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore + 1);
	}

	/// <summary>
	/// Entry sequence: touch is blocked, the table, player and rival's first look are set
	/// transparent and faded in over 0.4 s, and the model is initialised and loaded. At 1.8 s
	/// settings show and Core starts; at 1.9 s back is allowed; at 4.15 s the timer starts, the
	/// first-look hop runs, touch is unblocked and the hit button appears.
	/// </summary>
	public void Reset_EnterGame()
	{
		TouchBlockEnable(block: true);
		BgImage.color = OGGameUtil.HexToColor("FFCB39");
		BTCore.ManBImage.color = new Color(1f, 1f, 1f, 1f);
		BTCore.ManBImage.rectTransform.localPosition = new Vector3(543.93f * Singleton<GameMgr>.Instance.UIScaleFactor, 489.1f * Singleton<GameMgr>.Instance.UIScaleFactor, 0f);
		BTCore.ManAImage.color = new Color(1f, 1f, 1f, 0f);
		BTCore.ManBFirstLookImage.color = new Color(1f, 1f, 1f, 0f);
		BTCore.TableImage.color = new Color(1f, 1f, 1f, 0f);
		BTCore.ManBNameTextLine1.text = string.Empty;
		BTCore.ManBNameTextLine2.text = string.Empty;
		BTCore.ManBNameTextLine1.color = OGGameUtil.HexToColor("16161600");
		BTCore.ManBNameTextLine2.color = OGGameUtil.HexToColor("16161600");
		BTCore.ManBFirstLookImage.enabled = true;
		BTCore.ManBImage.enabled = false;
		BTCore.ManAImage.enabled = true;
		BTCore.ManBNameTextLine1.enabled = true;
		BTCore.ManBNameTextLine2.enabled = true;
		BTCore.IsAbleToHitBack = false;
		BTCore.IsHitBack = false;
		ModeText.color = OGGameUtil.HexToColor("161616FF");
		PlayerScore = 0;
		ConcentrateTime = 0f;
		RivalModeModel.Init();
		RivalModeModel.LoadLevelProb(TechMgr.Datastore.GameDb.OutterStageOrder * 5 + PlayerScore + 1);
		LeanTween.alpha(BTCore.TableImage.rectTransform, 1f, 0.4f);
		LeanTween.alpha(BTCore.ManBFirstLookImage.rectTransform, 1f, 0.4f);
		LeanTween.alpha(BTCore.ManAImage.rectTransform, 1f, 0.4f);
		LeanTween.textAlpha(BTCore.ManBNameTextLine1.rectTransform, 1f, 0.4f);
		LeanTween.textAlpha(BTCore.ManBNameTextLine2.rectTransform, 1f, 0.4f);
		LeanTween.delayedCall(0.8f, (System.Action)delegate
		{
			LeanTween.delayedCall(1f, (System.Action)delegate
			{
				Singleton<GameMgr>.Instance.Settings.SettingBtnShow(0.1f);
				LeanTween.delayedCall(0.1f, (System.Action)delegate
				{
					Singleton<GameMgr>.Instance.canBack = true;
				});
				BTCore.StartRun(true);
				LeanTween.delayedCall(2.35f, (System.Action)delegate
				{
					StartCoroutine("ConcentrateTimeCount");
					LeanTween.moveLocalY(BTCore.ManBFirstLookImage.gameObject, BTCore.ManBFirstLookImage.transform.localPosition.y + 30f, 0.05f).setLoopPingPong(1).setOnComplete((System.Action)delegate
					{
						BTCore.ManBFirstLookImage.enabled = false;
						BTCore.ManBImage.enabled = true;
					});
					TouchBlockEnable(block: false);
					ShowHitBtn(1f);
				});
			});
		});
	}

	/// <summary>
	/// Fits the hit button to the screen: with UIScaleFactor at most 1 it is scaled uniformly;
	/// otherwise its width becomes half the screen width in units of a 2272-high reference, minus
	/// 57, e.g. 1080 by 1920 gives 540 / (1920 / 2272) - 57 ≈ 582.
	/// </summary>
	public void Reset_ControlPanelToFitResolution()
	{
		if (Singleton<GameMgr>.Instance.UIScaleFactor <= 1f)
		{
			HitLeftBtnImage.rectTransform.localScale = Vector3.one * Singleton<GameMgr>.Instance.UIScaleFactor;
		}
		else
		{
			HitLeftBtnImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57f, HitLeftBtnImage.rectTransform.sizeDelta.y);
			HitLeftBtnShadowImage.rectTransform.sizeDelta = new Vector2(Screen.width / 2f / (Screen.height / 2272f) - 57f, HitLeftBtnShadowImage.rectTransform.sizeDelta.y);
		}
	}

	/// <summary>
	/// The sprite is set only in RivalMode or OGTournamentMode; other modes keep the current
	/// sprite. The shadow fades to a fifth of the requested alpha, 0.2 for alpha 1.
	/// </summary>
	public void ShowHitBtn(float alpha)
	{
		if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.RivalMode)
		{
			HitLeftBtnImage.sprite = HitBtnSprites[0];
		}
		else if (Singleton<GameMgr>.Instance.curGameMode == GameMgr.GameMode.OGTournamentMode)
		{
			HitLeftBtnImage.sprite = HitBtnSprites[0];
		}
		HitLeftBtnImage.enabled = true;
		HitLeftBtnText.enabled = true;
		GoLeftPanel.enabled = true;
		LeanTween.alpha(HitLeftBtnImage.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0.2f * alpha, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, alpha, 0.5f).setEase(LeanTweenType.easeInSine);
	}

	/// <summary>
	/// Fades the button out over 0.5 seconds but leaves its image and text enabled.
	/// </summary>
	public void HideHitBtnManually()
	{
		LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0.5f).setEase(LeanTweenType.easeOutSine);
	}

	/// <summary>
	/// Zero-length tweens set the alpha to 0 at once; the image and text are disabled but the
	/// shadow only loses its alpha.
	/// </summary>
	public void HideHitBtnImmidiatly()
	{
		HitLeftBtnImage.enabled = false;
		HitLeftBtnText.enabled = false;
		LeanTween.alpha(HitLeftBtnImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(HitLeftBtnShadowImage.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
		LeanTween.textAlpha(HitLeftBtnText.rectTransform, 0f, 0f).setEase(LeanTweenType.easeOutSine);
	}

	public void LeftBtnDownAnim()
	{
		// Dips the button 30 units over 0.05 seconds and hides the shadow while pressed.
		leantweenLeftBtnClickID = LeanTween.moveLocalY(HitLeftBtnImage.gameObject, HitLeftBtnImage.transform.localPosition.y - 30f, 0.05f).id;
		HitLeftBtnShadowImage.enabled = false;
	}

	public void LeftBtnUpAnim()
	{
		LeanTween.cancel(leantweenLeftBtnClickID);
		HitLeftBtnShadowImage.enabled = true;
		// Cancels the dip and snaps the button to a fixed height of -742 rather than to where it
		// started.
		HitLeftBtnImage.rectTransform.localPosition = new Vector3(0f, -742f, 0f);
	}

	/// <summary>
	/// Show and hide run by name; hiding first stops any half-run show coroutine so the two do not
	/// animate the page at once. The hit button objects are hidden while paused.
	/// </summary>
	public void Pause(bool pause)
	{
		isGamePause = pause;
		if (pause)
		{
			StartCoroutine("PausePageShow");
		}
		else
		{
			StopCoroutine("PausePageShow");
			StartCoroutine("PausePageHide");
		}
		HitLeftBtnImage.gameObject.SetActive(!pause);
		HitLeftBtnShadowImage.gameObject.SetActive(!pause);
	}

	/// <summary>
	/// Scans the bands in list order and returns the first that contains the score, e.g. 15.0 gives
	/// "A"; scores outside every band, such as negatives or 100000 and above, fall back to "S".
	/// </summary>
	public ScoreClassInterval GetScoreClass(float score)
	{
		foreach (ScoreClassInterval scoreClassInterval in scoreClassIntervalList)
		{
			if (score >= scoreClassInterval.lowerbound && score < scoreClassInterval.upperbound)
			{
				return scoreClassInterval;
			}
		}
		return scoreClassIntervalList.Find((ScoreClassInterval x) => x.className == "S");
	}
}
