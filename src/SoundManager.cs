/*
 * Plays one-shot effect sounds chosen by the Clip enum, rotating through a pool of audio sources;
 * the static PlayClip does nothing when no instance is in the scene.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
  public AudioSource[] audioSources;
  public AudioClip[] audioClips;
  public float[] volumes;
  private int sourceIndex;
  private static SoundManager soundManager;

  public static SoundManager Find()
  {
    if (SoundManager.soundManager == null)
      SoundManager.soundManager = (SoundManager) Object.FindObjectOfType(typeof (SoundManager));
    return SoundManager.soundManager;
  }

  public void Play(SoundManager.Clip clip)
  {
    // Takes the next source in turn, so with 3 sources calls use 0, 1, 2, 0 and so on. If that
    // source is still busy, the sound is dropped rather than moved to another source.
    AudioSource audioSource = this.audioSources[this.sourceIndex++ % this.audioSources.Length];
    if (audioSource.isPlaying)
      return;
    // audioClips and volumes are indexed by the enum value, so both arrays must follow its order.
    audioSource.clip = this.audioClips[(int) clip];
    audioSource.volume = this.volumes[(int) clip];
    audioSource.Play();
  }

  public static void PlayClip(SoundManager.Clip clip)
  {
    SoundManager soundManager = SoundManager.Find();
    if (soundManager == null)
      return;
    soundManager.Play(clip);
  }

  public enum Clip
  {
    OpenChest,
    OpenDoor,
    Horn,
    Victory,
    Defeat,
    WeeklyReport,
    Landing,
    ShipBell,
    Notify,
  }
}
