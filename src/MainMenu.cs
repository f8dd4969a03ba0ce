/*
 * Main menu that starts or resumes a game, opens highscores and achievements, toggles sound and
 * confirms before quitting. A new game goes through the difficulty dialog, which bumps the player
 * id, stores the difficulty, resets to scenario 1 and loads its map. Resume loads the map of the
 * stored scenario. Each dialog the menu owns re-activates the menu state when closed.
 */
using UnityEngine;

public class MainMenu : UIController
{
	#region Fields

	public UIButton newGameButton;

	public UIButton resumeGameButton;

	public UIButton highscoresButton;

	public UIButton achievementsButton;
	
	public UIButton soundButton;
	
	public UIButton moreGameButton;
	
	public Highscores highscores;

	public DifficultyDialog difficultyDialog;
	
	public AchievementsDialog achievementsDialog;

	public RateDialog rateDialog;

	public ConfirmDialog quitDialog;

	public RateAppController rateAppController;

	UIToggleButtonView soundButtonView;

	bool isFocused;

	#endregion

	#region Unity lifecycle

	void Start()
	{
		// Writes the stored value back through Game.sound's setter before showing it on the
		// toggle.
		var enable = Game.sound;
		Game.sound = enable;
		
		soundButtonView = soundButton.view as UIToggleButtonView;
		soundButtonView.SetSelected(enable);

		soundButton.onClicked += delegate(UIButton button) {
			Game.sound = !Game.sound;
			soundButtonView.SetSelected(Game.sound);
		};

		moreGameButton.onClicked += delegate(UIButton button) {
			AppStoreController.OpenMoreGames();
		};

		newGameButton.onClicked += delegate(UIButton button) {
			difficultyDialog.Show();
		};

		resumeGameButton.onClicked += delegate(UIButton button) {
			Game.LoadLevel(WorldScenario.GetMapName(Player.scenario));
		};

		highscoresButton.onClicked += delegate(UIButton button) {
			highscores.Show();
		};

		achievementsButton.onClicked += delegate(UIButton button) {
			achievementsDialog.Show();
		};

		achievementsDialog.onClosed += OnDialogClosed;
		difficultyDialog.onClosed += OnDialogClosed;
		highscores.onClosed += OnDialogClosed;
		rateDialog.onClosed += OnDialogClosed;
		quitDialog.onClosed += OnDialogClosed;

		quitDialog.onConfirmed += OnQuitConfirmed;

		difficultyDialog.onDifficultySelected += delegate(DifficultyDialog dialog, int difficulty) {
			// The new id is what the resume check in ViewDidAppear tests for a finished scenario.
			Player.id++;			
			Player.difficulty = difficulty;
			Player.scenario = 1;
			
			Game.LoadLevel(WorldScenario.GetMapName(Player.scenario));
		};

		BackgroundSoundManager.PlayMenuTheme();
	}

	void OnQuitConfirmed(ConfirmDialog dialog)
	{
		Application.Quit();
	}

	#endregion

	#region Events

	void OnDialogClosed(Dialog dialog)
	{
		Show();
	}

	#endregion
	
	#region Methods

	public void Show()
	{
		var stateController = rootControler as UIStatesController;
		stateController.Show(name);
	}

	public override void ViewDidAppear()
	{
		// Only one branch runs per appearance: fresh highscores first, then the rate check; the
		// resume button is updated only when Check returns false.
		if (Highscores.updated)
		{
			highscores.Show();
			Highscores.updated = false;
		}
		else if (!rateAppController.Check())
		{
			// Resume is offered only with a saved game whose id is not marked finished.
			resumeGameButton.show =  Player.hasSavedGame && !WorldScenario.IsScenarioFinished(Player.id);
		}
	}

	public void Quit()
	{
		quitDialog.Show();
	}

	void Update()
	{
		// Escape, pressed and released while the menu shows, opens the quit confirmation rather
		// than quitting at once.
		if (show)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				isFocused = true;
			}
			
			if (isFocused && Input.GetKeyUp(KeyCode.Escape))
			{
				isFocused = false;
				Quit();
			}
		}
	}

	#endregion
}
