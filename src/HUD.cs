/*
 * Heads-up layer that forwards status-bar and dialog activity to its own listeners and keeps the
 * screen's layer matched to whatever is open. Start wires every dialog's show and close to two
 * shared handlers. Showing a dialog clears the screen's layer. Closing one restores the default
 * layer and re-activates this controller's state. Tab clicks open the matching info screen, and
 * closing that screen deselects the tab and goes back to the default layer. Escape, pressed and
 * released while nothing covers the default layer, requests exit.
 */
using System;
using UnityEngine;

public class HUD : UIController
{
	#region Constants

	/// <summary>
	/// Layer index meaning no layer is shown; set while any dialog is up.
	/// </summary>
	const int NONE_LAYER = -1;

	/// <summary>
	/// Base layer index, restored whenever an info screen or dialog closes.
	/// </summary>
	const int DEFAULT_LAYER = 0;

	#endregion

	#region Fields

	public UIGameObjectController gameObjectController;

	public PlayerStatusBar playerStatusBar;

	public RewardDialog rewardDialog;

	public RecruitDialog recruitDialog;

	public TownDialog townDialog;

	public AttackDialog attackDialog;

	public CapitalDialog capitalDialog;

	public DefeatDialog defeatDialog;

	public CongratulationDialog congratulationDialog;

	public InfoDialog infoDialog;

	public ConfirmDialog confirmDialog;

	public MagicGuildDialog magicGuildDialog;

	public NewRankDialog newRankDialog;

	public MessageDialog messageDialog;

	public WaitDialog waitDialog;

	public FinalDialog finalDialog;

	public SettingsDialog settingsDialog;

	public WeeklyReport weeklyReport;

	public AchievementBanner achievementBanner;

	public UIScreen screen;

	public UIButton infoButton;

	/// <summary>
	/// Indexed by tab position: status-bar tab i opens infoScreens[i].
	/// </summary>
	public ScreenController[] infoScreens;

	public UIIndicator tips;

	/// <summary>
	/// Set on Escape key-down and required on key-up, so an Escape press that began while blocked
	/// does not trigger exit on release.
	/// </summary>
	bool isFocused;

	#endregion

	#region Events

	public event Action<HUD, int> onTabClicked;

	public event Action<HUD> onExitClicked;

	public event Action<HUD> onSkipClicked;

	public event Action<HUD> onInfoButtonClicked;

	public event Action<HUD, Dialog> onDialogShowed;

	public event Action<HUD, Dialog> onDialogClosed;

	#endregion

	#region Properties

	public bool disableInfoButton
	{
		set
		{
			infoButton.disable = value;
		}
	}

	#endregion

	#region Unity lifecycle

	void Start()
	{
		playerStatusBar.onTabClicked += OnStatusBarTabClicked;
		playerStatusBar.onExitClicked += OnStatusBarExitClicked;
		playerStatusBar.onSkipClicked += OnStatusBarSkipClicked;

		infoButton.onClicked += delegate(UIButton button) {
			if (onInfoButtonClicked != null)
			{
				onInfoButtonClicked(this);
			}
		};

		rewardDialog.onShowed += OnDialogShowed;
		rewardDialog.onClosed += OnDialogClosed;

		recruitDialog.onShowed += OnDialogShowed;
		recruitDialog.onClosed += OnDialogClosed;

		townDialog.onShowed += OnDialogShowed;
		townDialog.onClosed += OnDialogClosed;

		attackDialog.onShowed += OnDialogShowed;
		attackDialog.onClosed += OnDialogClosed;

		capitalDialog.onShowed += OnDialogShowed;
		capitalDialog.onClosed += OnDialogClosed;

		defeatDialog.onShowed += OnDialogShowed;
		defeatDialog.onClosed += OnDialogClosed;

		congratulationDialog.onShowed += OnDialogShowed;
		congratulationDialog.onClosed += OnDialogClosed;

		infoDialog.onShowed += OnDialogShowed;
		infoDialog.onClosed += OnDialogClosed;

		confirmDialog.onShowed += OnDialogShowed;
		confirmDialog.onClosed += OnDialogClosed;

		magicGuildDialog.onShowed += OnDialogShowed;
		magicGuildDialog.onClosed += OnDialogClosed;

		newRankDialog.onShowed += OnDialogShowed;
		newRankDialog.onClosed += OnDialogClosed;

		messageDialog.onShowed += OnDialogShowed;
		messageDialog.onClosed += OnDialogClosed;

		waitDialog.onShowed += OnDialogShowed;
		waitDialog.onClosed += OnDialogClosed;

		finalDialog.onShowed += OnDialogShowed;
		finalDialog.onClosed += OnDialogClosed;

		settingsDialog.onShowed += OnDialogShowed;
		settingsDialog.onClosed += OnDialogClosed;

		// Every info screen's close deselects the status-bar tab and returns the screen to the
		// base layer.
		for (var i = 0; i < infoScreens.Length; i++)
		{
			infoScreens[i].onClosed += delegate(ScreenController controller)
			{
				playerStatusBar.CloseTab();
				screen.SetLayer(DEFAULT_LAYER);
			};
		}
	}

	#endregion

	#region Methods

	void OnStatusBarSkipClicked(PlayerStatusBar statusBar)
	{
		if (onSkipClicked != null)
		{
			onSkipClicked(this);
		}
	}

	void OnStatusBarExitClicked(PlayerStatusBar statusBar)
	{
		Exit();
	}

	void OnDialogShowed(Dialog dialog)
	{
		// A non-default layer means an info screen is up, so its tab is deselected before the
		// dialog replaces it.
		if (screen.layerIndex != DEFAULT_LAYER)
		{
			playerStatusBar.CloseTab();
		}

		screen.SetLayer(NONE_LAYER);

		if (onDialogShowed != null)
		{
			onDialogShowed(this, dialog);
		}
	}

	/// <summary>
	/// Restores the base layer before listeners hear of the close, then re-activates this
	/// controller's root state.
	/// </summary>
	public void OnDialogClosed(Dialog dialog)
	{
		screen.SetLayer(DEFAULT_LAYER);

		if (onDialogClosed != null)
		{
			onDialogClosed(this, dialog);
		}

		Show();
	}

	void OnStatusBarTabClicked(PlayerStatusBar statusBar, int index)
	{
		if (onTabClicked != null)
		{
			onTabClicked(this, index);
		}

		// The index comes from the status bar's tab list and must be within infoScreens.
		infoScreens[index].Show();
	}

	public void Show()
	{
		// Activates the root state named after this game object; the root controller is expected
		// to be a UIStatesController.
		var stateController = rootControler as UIStatesController;

		stateController.Show(name);
	}

	public void ShowHeroInfo()
	{
		// Goes through the status bar so onTabClicked fires, which in turn shows infoScreens[0].
		playerStatusBar.OpenTab(0);
	}

	public void Exit()
	{
		if (onExitClicked != null)
		{
			onExitClicked(this);
		}
	}

	void Update()
	{
		// Escape counts only on the base layer with the info dialog hidden, so it cannot exit from
		// under an open screen or dialog.
		if (screen.layerIndex == DEFAULT_LAYER && !infoDialog.show)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				isFocused = true;
			}

			if (isFocused && Input.GetKeyUp(KeyCode.Escape))
			{
				isFocused = false;
				Exit();
			}
		}
	}

	#endregion
}
