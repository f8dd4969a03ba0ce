/*
 * Town tab for renting a ship. Show displays the price and disables buying when the hero's ship is
 * already within 2 units of the town's port, or when the Payment check with true fails. A click
 * calls Payment with false and, when it returns true, rents a ship at the port and locks the
 * button. Show and the click both read town, so SetTown has to be called first.
 */
using UnityEngine;

public class ShipShopScreen : ScreenController
{
    private const string INFO = "Rent a ship.";
    private const string MESSAGE = "Ship already in the port.";

    public UIButton buyButton;

    public UIText priceLabel;
    public UIText infoLabel;

    public Ship ship;

    private Town town;
    private Player player;

    private HeroController heroController;

    private void Start()
    {
        player = Player.Find();

        buyButton.onClicked += OnBuyButtonClicked;

        heroController = HeroController.Find();
    }

    private void OnBuyButtonClicked(UIButton button)
    {
        if (player.Payment(ship.price, false))
        {
            heroController.RentShip(town.portLocation);

            infoLabel.text = MESSAGE;
            buyButton.disable = true;
        }
    }

    public override void Show()
    {
        priceLabel.text = ship.price.ToString();

        // The ship counts as in port when it lies within 2 units of the port location.
        if (heroController.ship != null && Utils.IsRangeLow(heroController.ship.position, town.portLocation.position, 2f))
        {
            infoLabel.text = MESSAGE;
            buyButton.disable = true;
        }
        else
        {
            infoLabel.text = INFO;
            // Payment with true decides only whether the button is enabled; it is not the call
            // that rents the ship.
            buyButton.disable = !player.Payment(ship.price, true);
        }

        base.Show();
    }

    public void SetTown(Town value)
    {
        town = value;
    }
}
