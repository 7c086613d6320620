using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings button shown over every scene (GameMgr.Settings). In a scene it is the pause
/// button: a press pauses the current scene and the next press resumes it. Home leaves the scene.
/// </summary>
public class SettingController : MonoBehaviour
{
    public Image SettingBtnImage;
    /// <summary>
    /// The button's tap area; off while the button is hidden.
    /// </summary>
    public Image SettingBtnTouchPanel;
    /// <summary>
    /// The button's layer drawn in the scene's background colour.
    /// </summary>
    public Image BgImage;
    public Sprite SettingSprite;
    public Sprite PauseSprite;

    bool isPause = false;

    public void SettingBtnHide(float time)
    {
        SettingBtnTouchPanel.enabled = false;
        LeanTween.alpha(SettingBtnImage.rectTransform, 0f, time);
    }

    public void SettingBtnShow(float time)
    {
        SettingBtnTouchPanel.enabled = true;
        LeanTween.alpha(SettingBtnImage.rectTransform, 1f, time);
    }

    public void SetBgColor(Color color, float time)
    {
        Color from = BgImage.color;
        LeanTween.value(BgImage.gameObject, (float t) =>
        {
            BgImage.color = new Color(Mathf.Lerp(from.r, color.r, t), Mathf.Lerp(from.g, color.g, t), Mathf.Lerp(from.b, color.b, t), Mathf.Lerp(from.a, color.a, t));
        }, 0f, 1f, time);
    }

    public void ChangeSettingSpriteToPauseSprite()
    {
        SettingBtnImage.sprite = PauseSprite;
    }

    /// <summary>
    /// Pauses the current scene, or resumes it when paused: the rally in its Core and the scene's
    /// own pause page. Does nothing while no scene is shown.
    /// </summary>
    public void OnSettingBtnDown()
    {
        GameMgr gameMgr = Singleton<GameMgr>.Instance;
        BaseScene scene = gameMgr.CurScene;
        if (scene == null)
        {
            return;
        }
        isPause = !isPause;
        if (scene == gameMgr.RivalModeScene)
        {
            Pause(gameMgr.RivalModeScene.BTCore, gameMgr.RivalModeScene.Pause);
        }
        else if (scene == gameMgr.EyesightModeScene)
        {
            Pause(gameMgr.EyesightModeScene.BTCore, gameMgr.EyesightModeScene.Pause);
        }
        else if (scene == gameMgr.ConcentrateModeScene)
        {
            Pause(gameMgr.ConcentrateModeScene.BTCore, gameMgr.ConcentrateModeScene.Pause);
        }
        else if (scene == gameMgr.InvertModeScene)
        {
            Pause(gameMgr.InvertModeScene.BTCore, gameMgr.InvertModeScene.Pause);
        }
    }

    void Pause(Core core, System.Action<bool> pauseScene)
    {
        core.Pause(isPause);
        pauseScene(isPause);
    }

    /// <summary>
    /// Leaves the current scene for home. Home is not part of this game's code, so no scene shows
    /// until one is opened again.
    /// </summary>
    public void OnHomeBtnDown()
    {
        Singleton<GameMgr>.Instance.ShowScene(null);
    }

    /// <summary>
    /// Called by each scene as it is left: the button is no longer paused and shows the settings
    /// sprite again.
    /// </summary>
    public void ResetOnLeaveScene()
    {
        isPause = false;
        SettingBtnImage.sprite = SettingSprite;
    }
}
