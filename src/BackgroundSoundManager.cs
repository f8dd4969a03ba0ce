/*
 * Plays background music on one audio source that survives scene loads, moving between tracks with
 * a cross-fade. Play records the next clip and volume and sets the CrossFade state; Update then
 * drives the fade each frame. Stop either fades out or cuts the music at once. While no fade runs
 * and shuffle is on, a finished track is replaced by a random different one. Static helpers find
 * the instance and choose menu, battle or world music.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundSoundManager : MonoBehaviour
{
  private const float DEFAULT_VOLUME = 0.5f;
  private const float BATTLE_VOLUME = 0.25f;
  public AudioSource audioSource;
  public float volume;
  public float fadeTime;
  public AudioClip menuThemeClip;
  public AudioClip battleThemeClip;
  public List<AudioClip> clips;
  private AudioClip nextClip;
  private float nextClipVolume;
  public BackgroundSoundManager.State state;
  public bool shuffle;
  private float time;
  private float timer;
  private static BackgroundSoundManager soundManager;

  private AudioClip randomClip
  {
    get
    {
      // Picks any clip but the current one: an offset of 1 to Count − 1 from the current index
      // wraps round the list. With 4 clips and clip 2 playing, the result is 3, 0 or 1. A clip not
      // in the list counts as index 0.
      int nextIndex = Mathf.Max(this.clips.IndexOf(this.audioSource.clip), 0) + UnityEngine.Random.Range(1, this.clips.Count);
      return this.clips[nextIndex % this.clips.Count];
    }
  }

  private float deltaTime
  {
    get
    {
      // Real seconds since the previous read; each read moves the baseline forward.
      float realtimeSinceStartup = Time.realtimeSinceStartup;
      float deltaTime = realtimeSinceStartup - this.time;
      this.time = realtimeSinceStartup;
      return deltaTime;
    }
  }

  public static BackgroundSoundManager Find()
  {
    if (BackgroundSoundManager.soundManager == null)
      BackgroundSoundManager.soundManager = (BackgroundSoundManager) Object.FindObjectOfType(typeof (BackgroundSoundManager));
    return BackgroundSoundManager.soundManager;
  }

  /// <summary>
  /// Keeps the music playing across scene loads.
  /// </summary>
  private void Awake() => Object.DontDestroyOnLoad(this.gameObject);

  private void Start() => this.time = Time.realtimeSinceStartup;

  private void Update()
  {
    if (this.state == BackgroundSoundManager.State.CrossFade)
    {
      this.timer -= Time.deltaTime;
      // Progress runs from 0 to 1 over fadeTime. The first half fades the current clip out and the
      // second half fades the new clip in.
      float progress = Mathf.Clamp01(1f - this.timer / this.fadeTime);
      if (progress < 0.5f)
        this.audioSource.volume = Mathf.Lerp(this.volume, 0.0f, progress / 0.5f);
      else
      {
        // The swap happens once, at the midpoint. The new clip's volume becomes the target for the
        // fade-in and for later fade-outs.
        if (this.audioSource.clip != this.nextClip)
        {
          this.volume = this.nextClipVolume;
          this.audioSource.clip = this.nextClip;
          this.audioSource.Play();
        }
        this.audioSource.volume = Mathf.Lerp(0.0f, this.volume, (progress - 0.5f) * 2f);
      }
      // Clamp01 makes progress exactly 1 once the timer passes zero, so this check ends the fade.
      if (progress != 1f)
        return;
      this.state = BackgroundSoundManager.State.Playing;
    }
    else if (this.state == BackgroundSoundManager.State.FadeOut)
    {
      this.timer -= Time.deltaTime;
      // A fade-out takes half of fadeTime.
      float t = Mathf.Clamp01(1f - this.timer / (this.fadeTime / 2f));
      this.audioSource.volume = Mathf.Lerp(this.volume, 0.0f, t);
      if (t != 1f)
        return;
      this.state = BackgroundSoundManager.State.None;
      this.audioSource.Stop();
    }
    else
    {
      if (!this.shuffle || this.audioSource.isPlaying)
        return;
      this.Play(this.randomClip, false, true);
    }
  }

  private void OnApplicationPause(bool pause)
  {
    if (pause)
      return;
    // Resetting the baseline on resume keeps the paused time out of the next deltaTime.
    this.time = Time.realtimeSinceStartup;
  }

  public void Play(AudioClip clip, bool loop, bool shuffle, float volume = BackgroundSoundManager.DEFAULT_VOLUME)
  {
    this.nextClip = clip;
    this.nextClipVolume = volume;
    this.state = BackgroundSoundManager.State.CrossFade;
    // With nothing playing, the timer starts at the midpoint, so the swap is immediate and only
    // the fade-in runs: with fadeTime 2 that is 1 second instead of 2.
    this.timer = this.audioSource.isPlaying ? this.fadeTime : this.fadeTime / 2f;
    this.audioSource.loop = loop;
    this.shuffle = shuffle;
  }

  public void Stop(bool fade = true)
  {
    this.shuffle = false;
    if (fade)
    {
      this.state = BackgroundSoundManager.State.FadeOut;
      this.timer = this.fadeTime / 2f;
    }
    else
    {
      this.state = BackgroundSoundManager.State.None;
      this.audioSource.Stop();
    }
  }

  public static void PlayMenuTheme()
  {
    BackgroundSoundManager soundManager = BackgroundSoundManager.Find();
    if (soundManager == null)
      return;
    soundManager.Play(soundManager.menuThemeClip, true, false);
  }

  public static void PlayBattleTheme()
  {
    BackgroundSoundManager soundManager = BackgroundSoundManager.Find();
    if (soundManager == null)
      return;
    // Battle music is quieter, 0.25 against the default 0.5.
    soundManager.Play(soundManager.battleThemeClip, true, false, BackgroundSoundManager.BATTLE_VOLUME);
  }

  public static void PlayWorldTheme()
  {
    BackgroundSoundManager soundManager = BackgroundSoundManager.Find();
    if (soundManager == null)
      return;
    soundManager.Play(soundManager.randomClip, false, true);
  }

  public static void StopTheme()
  {
    BackgroundSoundManager soundManager = BackgroundSoundManager.Find();
    if (soundManager == null)
      return;
    soundManager.Stop();
  }

  public enum State
  {
    None,
    Playing,
    CrossFade,
    FadeOut,
  }
}
