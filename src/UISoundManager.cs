/*
 * Adds click, dialog, slider, tab, screen and sort-bar sounds to interface elements listed in the
 * Inspector. Start subscribes a handler to each element's events. Every handler plays one of the
 * assigned clips through a small rotating pool of audio sources. A context-menu command removes
 * duplicate entries from the button list.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISoundManager : MonoBehaviour
{
  public AudioSource[] audioSources;
  public float volume;
  public AudioClip buttonClickClip;
  public AudioClip buyButtonClickClip;
  public AudioClip dialogOpenClip;
  public AudioClip dialogCloseClip;
  public AudioClip slideSoundClip;
  public AudioClip swishSoundClip;
  public UIButton[] buttons;
  public UIButton[] buyButtons;
  public Dialog[] dialogs;
  public Dialog[] closeDialogs;
  public UISlider[] sliders;
  public UITabButton[] tabButtons;
  public ScreenController[] screens;
  public UISortBar[] sortBars;
  private int sourceIndex;

  private void Start()
  {
    for (int i = 0; i < this.buyButtons.Length; ++i)
      this.buyButtons[i].onFocused += a => this.Play(this.buyButtonClickClip);
    for (int i = 0; i < this.buttons.Length; ++i)
      this.buttons[i].onFocused += a => this.Play(this.buttonClickClip);
    for (int i = 0; i < this.dialogs.Length; ++i)
    {
      this.dialogs[i].onShowed += a => this.Play(this.dialogOpenClip);
      this.dialogs[i].onClosed += a => this.Play(this.dialogCloseClip);
    }
    // These dialogs get only the close sound, not the open sound.
    for (int i = 0; i < this.closeDialogs.Length; ++i)
    {
      this.closeDialogs[i].onClosed += a => this.Play(this.dialogCloseClip);
    }
    for (int i = 0; i < this.sliders.Length; ++i)
      this.sliders[i].onValueUpdated += (slider, value, animated) =>
      {
        // Only animated changes make a sound. They use single mode, so a slide sound that is
        // already running is not doubled.
        if (!animated)
          return;
        this.Play(this.slideSoundClip, true);
      };
    for (int i = 0; i < this.tabButtons.Length; ++i)
      this.tabButtons[i].onClicked += a => this.Play(this.buttonClickClip);
    for (int i = 0; i < this.screens.Length; ++i)
    {
      this.screens[i].onShowed += a => this.Play(this.dialogOpenClip);
      this.screens[i].onClosed += a => this.Play(this.dialogCloseClip);
    }
    for (int i = 0; i < this.sortBars.Length; ++i)
    {
      this.sortBars[i].onElementTouch += (a, b) => this.Play(this.buttonClickClip);
      this.sortBars[i].onElementReplaced += (a, b, c) => this.Play(this.swishSoundClip);
    }
  }

  public void Play(AudioClip clip, bool singletone = false)
  {
    // Single mode skips the clip when any source is already playing it; otherwise it plays the
    // clip the normal way.
    if (singletone)
    {
      for (int index = 0; index < this.audioSources.Length; ++index)
      {
        AudioSource audioSource = this.audioSources[index];
        if (audioSource.isPlaying && audioSource.clip == clip)
          return;
      }
      this.Play(clip);
    }
    else
    {
      // Rotates through the sources. A busy source drops the sound instead of trying the next one.
      AudioSource audioSource = this.audioSources[this.sourceIndex++ % this.audioSources.Length];
      if (audioSource.isPlaying)
        return;
      audioSource.clip = clip;
      audioSource.volume = this.volume;
      audioSource.Play();
    }
  }

  /// <summary>
  /// Runs from the component's Inspector menu. It keeps the first copy of each button in order, so
  /// a button listed twice gets one handler.
  /// </summary>
  [ContextMenu("Check buttons")]
  private void CheckButtons()
  {
    List<UIButton> uiButtonList = new List<UIButton>();
    for (int index = 0; index < this.buttons.Length; ++index)
    {
      if (!uiButtonList.Contains(this.buttons[index]))
        uiButtonList.Add(this.buttons[index]);
    }
    this.buttons = uiButtonList.ToArray();
  }
}
