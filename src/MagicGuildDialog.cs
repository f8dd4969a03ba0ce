/*
 * Shop for magic scrolls. Show stores the offered scrolls and refreshes the views, and each spell
 * button buys one scroll at the matching index. After a purchase the views are refreshed, so
 * buttons the player can no longer afford become disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicGuildDialog : Dialog {
    public UIButton doneButton;

    public List<UIButton> spellButtons;
    public UISpellView[] spellViews;

    private MagicScroll[] scrolls;

    private Player player;

	void Start () {
        player = Player.Find();

        doneButton.onClicked += (arg0) => {
            Close();
        };

        for (int i = 0; i < spellButtons.Count; i++) {
            spellButtons[i].onClicked += OnSpellButtonClicked;
        }
	}

    void OnSpellButtonClicked(UIButton button) {
        int index = spellButtons.IndexOf(button);
        // Buttons beyond the offered scrolls do nothing.
        if (index < scrolls.Length) {
            MagicScroll scroll = scrolls[index];
            // Payment is called with false here before granting the scroll, and with true in
            // UpdateInfo only to decide whether a button is enabled.
            if (player.Payment(scroll.price, false)) {
                player.AddScroll(scroll.name, 1);
                UpdateInfo();
            }
        }
    }

    public void Show(MagicScroll[] scrolls) {
        this.scrolls = scrolls;       
        UpdateInfo();
        Show();
    }

    void UpdateInfo() {
        for (int i = 0; i < spellViews.Length; i++) {
            // Views without a matching scroll keep their previous content.
            if (i < scrolls.Length) {
                UISpellView view = spellViews[i];
                MagicScroll scroll = scrolls[i];
                view.title = scroll.name;
                view.icon = scroll.icon;
                view.count = scroll.count;
                view.price = scroll.price;
                spellButtons[i].disable = !player.Payment(scroll.price, true);
            }
        }
    }
}
