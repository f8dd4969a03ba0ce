/*
 * Displays a creature's stats card, either from a Creature or from raw values. Both raw overloads
 * fill the labels and colour damage and morale by morale level. They then set the icon and race
 * indicator, optionally disable dismiss, show the view directly and raise onShowed. The dismiss
 * button is optional and raises onDismissClicked without closing the dialog.
 */
using UnityEngine;

public class CreatureInfoDialog : Dialog {
    public UIButton doneButton;
    public UIButton dismissButton;

    public UIText titleLabel;
    public UIText damageLabel;
    public UIText healthLabel;
    public UIText speedLabel;
    public UIText moralLabel;
    public UIText feeLabel;
    public UIText specialLabel;
    public UIText countLabel;

    public UIView iconView;
    public UIIndicator racesIndicator;

    /// <summary>
    /// Indexed by morale, 0 to 2; any other morale value throws when indexing here or in colors.
    /// </summary>
    string[] morales = {"LOW", "MED", "HIGH"};
    /// <summary>
    /// Reddish for morale 0, white for 1, greenish for 2.
    /// </summary>
    Color[] colors = {
        new Color(0.88f, 0.39f, 0.39f, 1f),
        Color.white,
        new Color(0.39f, 0.88f, 0.39f, 1f)
    };

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };

        // dismissButton may be left unassigned; every use of it is null-checked.
        if (dismissButton != null) {
            dismissButton.onClicked += (arg0) => {
                Dismiss();
            };
        }
	}

    public event System.Action<CreatureInfoDialog> onDismissClicked;

    public void Show(Creature creature) {
        // The damage range comes from the attack logic at the creature's current morale, and the
        // morale group enum becomes the race indicator state.
        Show(creature.icon, creature.name, creature.special,
            creature.attackLogic.GetMinDamage(creature.morale), creature.attackLogic.GetMaxDamage(creature.morale),
            creature.health, creature.hitPoints, creature.speed,
            creature.morale, creature.fee,
            creature.count, creature.limitCount, (int)creature.moraleGroup);
    }

    /// <summary>
    /// Full overload: health and hitPoints render as "13 (20)" for 12.6 and 20, and count shows
    /// against limit, e.g. "4/10", or blank when count is zero or less.
    /// </summary>
    public void Show(Texture icon, string title, string special, float minDamage, float maxDamage, float health, float hitPoints, int speed, int morale, int fee, int count, int limit, int race, bool disableDismiss = false) {
        titleLabel.text = title;
        damageLabel.color = colors[morale];
        // Mathf.RoundToInt rounds halves to the even integer, so 2.5 shows as 2.
        damageLabel.text = string.Format("{0}-{1}", Mathf.RoundToInt(minDamage), Mathf.RoundToInt(maxDamage));
        healthLabel.text = string.Format("{0} ({1})", Mathf.RoundToInt(health), Mathf.RoundToInt(hitPoints));
        speedLabel.text = speed.ToString();
        feeLabel.text = fee.ToString();
        moralLabel.color = colors[morale];
        moralLabel.text = morales[morale];
        specialLabel.text = special;
        countLabel.text = count > 0 ? string.Format("{0}/{1}", count, limit) : string.Empty;
        
        iconView.texture = icon;
        racesIndicator.SetState(race);

        if (dismissButton != null) {
            dismissButton.disable = disableDismiss;
        }

        view.show = true;
        OnShowed();
	}

    /// <summary>
    /// Shorter overload without a limit: hitPoints shows alone and count shows as a bare number.
    /// </summary>
    public void Show(Texture icon, string title, string special, float minDamage, float maxDamage, float hitPoints, int speed, int morale, int fee, int count,int race, bool disableDismiss = false) {
        titleLabel.text = title;
        damageLabel.color = colors[morale];
        damageLabel.text = string.Format("{0}-{1}", Mathf.RoundToInt(minDamage), Mathf.RoundToInt(maxDamage));
        healthLabel.text = Mathf.RoundToInt(hitPoints).ToString();
        speedLabel.text = speed.ToString();
        feeLabel.text = fee.ToString();
        moralLabel.color = colors[morale];
        moralLabel.text = morales[morale];
        specialLabel.text = special;
        countLabel.text = count > 0 ? count.ToString() : string.Empty;

        iconView.texture = icon;
        racesIndicator.SetState(race);

        if (dismissButton != null) {
            dismissButton.disable = disableDismiss;
        }

        view.show = true;
        OnShowed();
    }

	public void Hide() {
		view.show = false;
	}

    void Dismiss() {
        if (onDismissClicked != null) {
            onDismissClicked(this);
        }
    }
}
