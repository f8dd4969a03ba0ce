/// <summary>
/// Town tab selling a catapult. Show displays the price and disables buying if player.siegeWeapon
/// is already set or the Payment check with true fails. A click calls Payment with false and, when
/// that succeeds, sets the flag and locks the button. Since the flag is a boolean, the player holds
/// at most one.
/// </summary>
public class SiegeShopScreen : ScreenController
{
    private const string INFO = "Required for castle siege.";
    private const string MESSAGE = "You already have one.";

    public UIButton buyButton;

    public UIText priceLabel;
    public UIText infoLabel;

    public Catapult catapult;

    private Player player;

    private void Start()
    {
        player = Player.Find();

        buyButton.onClicked += OnBuyButtonClicked;
    }

    private void OnBuyButtonClicked(UIButton button)
    {
        if (player.Payment(catapult.price, false))
        {
            player.siegeWeapon = true;

            infoLabel.text = MESSAGE;
            buyButton.disable = true;
        }
    }

    public override void Show()
    {
        priceLabel.text = catapult.price.ToString();

        if (player.siegeWeapon)
        {
            infoLabel.text = MESSAGE;
            buyButton.disable = true;
        }
        else
        {
            infoLabel.text = INFO;
            buyButton.disable = !player.Payment(catapult.price, true);
        }

        base.Show();
    }
}
