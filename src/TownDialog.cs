/*
 * Town window with tabbed screens. Show(town) stores the town and opens the dialog. ViewDidAppear
 * then sets the title, passes the crypt to the report screen and the town to the ship shop, and
 * selects the report tab. Tab buttons map to controllers by list position, so both must be in the
 * same order.
 */
using System.Collections.Generic;

public class TownDialog : Dialog
{
    private const string TITLE_FORMAT = "Town of {0}";

    public UIButton exitButton;
    public UIText titleLabel;

    public ReportScreen reportScreen;
    public ShipShopScreen shipShopScreen;
    public ContractScreen contractScreen;

    public List<UITabButton> tabButtons;
    public ScreenController[] controllers;

    private Town town;
    private int selectedTab = 0;

    private void Start()
    {
        exitButton.onClicked += (button) => { Close(); };

        for (int i = 0; i < tabButtons.Count; i++)
        {
            tabButtons[i].onClicked += OnTabClicked;
        }
    }

    private void OnTabClicked(UITabButton tab)
    {
        SetTab(tabButtons.IndexOf(tab));
    }

    public void Show(Town town)
    {
        this.town = town;
        Show();
    }

    public override void ViewDidAppear()
    {
        // When no town has been set, nothing is refreshed.
        if (town != null)
        {
            titleLabel.text = string.Format(TITLE_FORMAT, town.name);

            reportScreen.SetInfo(town.crypt);
            shipShopScreen.SetTown(town);

            SetTab(TAB_REPORT);
        }
    }

    private const int TAB_REPORT = 0;

    private void SetTab(int value)
    {
        selectedTab = value;

        for (int i = 0; i < tabButtons.Count; i++)
        {
            // Exactly one tab button is marked selected.
            tabButtons[i].selected = selectedTab == i;
        }

        // Only the chosen controller is told to show; the others are not hidden here.
        controllers[selectedTab].Show();
    }
}
