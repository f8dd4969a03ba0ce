/*
 * Displays a text banner for a set number of seconds; Show(string) sets the text, restarts the
 * countdown, applies the remembered visibility and plays a sound.
 */
using UnityEngine;

public class AchievementBanner : UIContainer {
    public UIText textLabel;

    private float timer = 0f;
    public float time = 5f;

    private bool isVisible = false;

    public override bool show {
        get {
            return base.show;
        }
        set {
            isVisible = value;
            // The banner appears only while the countdown is running, so setting true after it has
            // expired keeps the banner hidden.
            base.show = value && (timer > 0f);
        }
    }

    void FixedUpdate() {
        if (timer > 0f) {
            timer -= Time.deltaTime;
            if (timer <= 0f) {
                base.show = false;
            }
        }
    }

    public void Show(string text) {
        textLabel.text = text;
        timer = time;
        show = isVisible && true;

        SoundManager.PlayClip(SoundManager.Clip.WeeklyReport);
    }
}
