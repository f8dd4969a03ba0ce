/*
 * Recruitment dialog for a barrack. Show stores the barrack and shows the dialog, and
 * ViewDidAppear fills in the fixed stats. UpdateInfo decides whether recruiting is possible and
 * shows either an explanation or a slider for the count. The slider keeps the price label and
 * recruit button in step. Recruiting charges the player, reduces the barrack population and adds
 * the creatures before refreshing.
 */
using UnityEngine;

public class RecruitDialog : Dialog {
    private const string REQUIRE_RANK = "Require rank {0}";
    private const string NO_FREE_SLOTS = "No free slots";
    private const string LOW_POPULATION = "No avilable units";

    public UIButton recruitButton;
    public UIButton exitButton;

    public UIText titleLabel;
    public UIText speedLabel;
    public UIText healthLabel;
    public UIText damageLabel;
    public UIText feeLabel;
    public UIText specialLabel;

    public UISlider slider;

    public UIElement info;
    public UIView iconView;
    public UIText infoLabel;

    public UIText priceLabel;
    public UIText populationLabel;

    public UIIndicator raceIndicator;

    private Barrack barrack;
    private Player player;

    /// <summary>
    /// The first Find result is cached and returned on later calls.
    /// </summary>
    private static RecruitDialog recruitScreenReference;
    public static RecruitDialog Find() {
        if (recruitScreenReference == null) {
            recruitScreenReference = UIController.Find<RecruitDialog>();
        }
        return recruitScreenReference;
    }

	void Start () {
        slider.onValueUpdated += OnSliderValueUpdated;    

        exitButton.onClicked += (arg0) => {
            Close();
        };

        recruitButton.onClicked += OnRecruitButtonClicked;

        player = Player.Find();
	}

    void OnRecruitButtonClicked(UIButton button) {
        // Cost is count times price, e.g. 3 units at 40 gold cost 120.
        int count = slider.currentValue;
        // Payment with false comes before the recruit; the slider handler and UpdateInfo call it
        // with true only to set the button's disabled state.
        if (player.Payment(count * barrack.price, false)) {
            barrack.Recruit(count);
            player.AddCreature(barrack.type, count);
            UpdateInfo();
        }
    }

    void OnSliderValueUpdated(UISlider slider, int value, bool animated) {
        priceLabel.text = (barrack.price * value).ToString();
        recruitButton.disable = !player.Payment(value * barrack.price, true);
    }

    public void Show(Barrack barrack) {
        this.barrack = barrack;
        Show();
    }

    /// <summary>
    /// Fields are filled when the view appears rather than in Show; a null barrack leaves them as
    /// they were.
    /// </summary>
    public override void ViewDidAppear() {
        if (barrack != null) {
            iconView.texture = barrack.icon;
            titleLabel.text = barrack.title;
            damageLabel.text = barrack.damage;
            healthLabel.text = barrack.hitPoints;
            speedLabel.text = barrack.speed;
            feeLabel.text = barrack.fee;
            specialLabel.text = barrack.special;
            raceIndicator.SetState(barrack.race);

            UpdateInfo();
        }
    }

    void UpdateInfo() {
        if (barrack != null) {
            populationLabel.text = barrack.population.ToString();
            // The price shown here is for one unit, matching the slider's reset to 1 below.
            priceLabel.text = barrack.price.ToString();

            // Checks run in order: rank first, then population, then CheckCreature, whose failure
            // shows the no-free-slots text, so an earlier failure hides later ones.
            if (barrack.rank > player.rank) {
                recruitButton.disable = true;
                slider.show = false;
                info.show = true;
                // The required rank is shown one higher than barrack.rank, e.g. rank 2 reads
                // "Require rank 3".
                infoLabel.text = string.Format(REQUIRE_RANK, barrack.rank + 1);
            }
            else if (barrack.population <= 0) {
                recruitButton.disable = true;
                slider.show = false;
                info.show = true;
                infoLabel.text = LOW_POPULATION;
            }            
            else if (player.CheckCreature(barrack.type)) {
                info.show = false;
                slider.show = true;
                slider.minValue = 1;
                // The slider spans 1 to the population and is disabled when only one unit is
                // available.
                slider.maxValue = barrack.population;
                slider.SetValue(1, false);
                slider.disable = barrack.population < 2;
                recruitButton.disable = !player.Payment(slider.currentValue * barrack.price, true);
            }
            else {
                recruitButton.disable = true;
                slider.show = false;
                info.show = true;
                infoLabel.text = NO_FREE_SLOTS;
            }
        }
    }
}
