using UnityEngine;

/// <summary>
/// Background music and sound effects (GameMgr.Audios). Effects play only while the player has
/// them switched on (GameDb.IsEnableSfx).
/// </summary>
public class AudioController : MonoBehaviour
{
    public AudioSource BGMSource;
    public AudioSource SfxSource;

    [Header("Sfx")]
    public AudioClip PingPongPlayer;
    public AudioClip PingPongEnemy;
    public AudioClip TouchTable;
    public AudioClip ManAUseForce;
    public AudioClip Lose;
    public AudioClip Herray;

    public void PlaySfx(AudioClip clip)
    {
        if (TechMgr.Datastore.GameDb.IsEnableSfx)
        {
            SfxSource.PlayOneShot(clip);
        }
    }

    public void SetBGMVolume(float volume)
    {
        BGMSource.volume = volume;
    }

    public float BGMVolume()
    {
        return BGMSource.volume;
    }
}
