using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The endless mode list (on GameMgr.EndlessModeListGroup): one button per mode; a choice closes
/// the list and opens that mode through GameMgr.ShowScene.
/// </summary>
public class EndlessController : MonoBehaviour
{
    public Button EyesightBtn;
    public Button ConcentrateBtn;
    public Button InvertBtn;

    private void Awake()
    {
        EyesightBtn.onClick.AddListener(() => OnModeBtnClick(Singleton<GameMgr>.Instance.EyesightModeScene));
        ConcentrateBtn.onClick.AddListener(() => OnModeBtnClick(Singleton<GameMgr>.Instance.ConcentrateModeScene));
        InvertBtn.onClick.AddListener(() => OnModeBtnClick(Singleton<GameMgr>.Instance.InvertModeScene));
    }

    public void ShowEndlessModeList()
    {
        gameObject.SetActive(true);
        EyesightBtn.GetComponentInChildren<Text>().text = "Eyesight";
        ConcentrateBtn.GetComponentInChildren<Text>().text = "Concentrate";
        InvertBtn.GetComponentInChildren<Text>().text = "Invert";
    }

    private void OnModeBtnClick(BaseScene scene)
    {
        gameObject.SetActive(false);
        Singleton<GameMgr>.Instance.ShowScene(scene);
    }
}
