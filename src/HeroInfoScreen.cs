/*
 * Shows the player's army, weekly balance, rank progress and owned artifacts, and lets the player
 * inspect, reorder and dismiss troops. Show sets the title and calls UpdateInfo, which rebuilds
 * every slot, label and artifact button from the player's state. Clicking a troop stores it in
 * selectedTroop. The info dialog's dismiss button then opens the dismiss dialog for that troop,
 * and confirming removes it and redraws. Dragging slots swaps the army's troops directly. Escape
 * closes the screen only while none of its three dialogs is showing.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoScreen : ScreenController
{
	#region Constants

	/// <summary>
	/// Rank is shown one-based: player.rank 0 prints "Rank 1".
	/// </summary>
	const string EXP_FORMAT = "Rank {0} (Exp {1}/{2})";

	#endregion

	#region Fields

	public UIButton doneButton;
	
	public UIText titleLabel;
	
	public UISortBar sortBar;
	
	public UIText salaryLabel;

	public UIText armyLabel;

	public UIText castleLabel;

	public UIText profitLabel;

	public UIText expLabel;

	public List<UIButton> artifactButtons;

	Player player;

	CreatureInfoDialog creatureInfoDialog;

	CreatureDismissDialog creatureDismissDialog;

	/// <summary>
	/// Troop from the last sort-bar click; read later by the dismiss button and the dismiss
	/// confirmation.
	/// </summary>
	Army.Troop selectedTroop;

	WorldScenario scenario;

	ArtifactManager artifactManager;

	/// <summary>
	/// Owned artifacts in ArtifactManager order; entry i is shown on artifactButtons[i].
	/// </summary>
	List<Artifact> artifacts = new List<Artifact>();

	ItemInfoDialog itemInfoDialog;

	bool isFocused;

	#endregion

	#region Unity lifecycle

	void Start()
	{
		doneButton.onClicked += delegate(UIButton button) {
			Close();
		};

		player = Player.Find();

		scenario = WorldScenario.Find();

		artifactManager = ArtifactManager.Find();

		sortBar.onElementClicked += OnElementClicked;
		sortBar.onElementReplaced += OnElementReplaced;

		creatureInfoDialog = UIController.Find<CreatureInfoDialog>();
		creatureInfoDialog.onClosed += OnDialogClosed;
		creatureInfoDialog.onDismissClicked += OnDialogDismissClicked;

		creatureDismissDialog = UIController.Find<CreatureDismissDialog>();
		creatureDismissDialog.onConfirmClicked += OnDismissDialogConfirmed;
		creatureDismissDialog.onClosed += OnDismissDialogClosed;

		itemInfoDialog = UIController.Find<ItemInfoDialog>();

		for (var i = 0; i < artifactButtons.Count; i++)
		{
			artifactButtons[i].onClicked += OnArtifactClicked;
		}
	}

	#endregion

	#region Events

	void OnArtifactClicked(UIButton button)
	{
		var artifactIndex = artifactButtons.IndexOf(button);

		// Buttons past the owned count are already disabled by UpdateInfo; this check still guards
		// the list lookup.
		if (artifacts.Count > artifactIndex)
		{
			var artifact = artifacts[artifactIndex];

			// Subscribed per click and removed in OnInfoDialogClosed, so only closes of a dialog
			// opened from here are handled.
			itemInfoDialog.onClosed += OnInfoDialogClosed;

			itemInfoDialog.Show(artifact.name, artifact.longDescription);
		}
	}

	void OnDismissDialogConfirmed(CreatureDismissDialog dialog)
	{
		// Hides the dialog first, then removes the troop and redraws so the emptied slot and
		// totals update.
		dialog.Hide();

		player.army.Dismiss(selectedTroop);

		UpdateInfo();
	}

	void OnInfoDialogClosed(Dialog dialog)
	{
		itemInfoDialog.onClosed -= OnInfoDialogClosed;
		
		var infoDialog = (ItemInfoDialog) dialog;
		infoDialog.Hide();
	}

	void OnDismissDialogClosed(Dialog dialog)
	{
		var dismissDialog = (CreatureDismissDialog) dialog;
		dismissDialog.Hide();
	}

	void OnElementReplaced(UISortBar sortBar, int indexA, int indexB)
	{
		player.army.ReplaceTroops(indexA, indexB);
	}

	void OnDialogClosed(Dialog dialog)
	{
		var creatureInfo = (CreatureInfoDialog) dialog;
		creatureInfo.Hide();
	}

	void OnDialogDismissClicked(CreatureInfoDialog dialog)
	{
		dialog.Hide();
		
		// Uses selectedTroop, set by the earlier slot click that opened the info dialog.
		var creature = CreatureResource.GetCreatureByIndex(selectedTroop.type);
		creatureDismissDialog.Show(creature);
	}

	void OnElementClicked(UISortBar sortBar, int index)
	{
		selectedTroop = player.army.troops[index];

		var count = selectedTroop.count;

		if (count > 0)
		{
			var creature = CreatureResource.GetCreatureByIndex(selectedTroop.type);
			// Troop morale plus the player's morale, clamped to 0..MAX_MORALE; e.g. 3 + 2 against
			// a maximum of 4 gives 4. The damage range below uses this clamped value.
			var morale = Mathf.Clamp(player.army.GetMorale(selectedTroop, creature.moraleGroup) + player.morale, 0, Creature.MAX_MORALE);

			// The final argument is true when this is the army's only troop.
			creatureInfoDialog.Show(
				creature.icon,
				creature.name,
				creature.special,
				creature.attackLogic.GetMinDamage(morale),
				creature.attackLogic.GetMaxDamage(morale),
				creature.hitPoints,
				creature.speed,
				morale,
				creature.fee,
				count,
				(int) creature.moraleGroup,
				player.army.troopCount == 1);
		}
	}

	#endregion

	#region Methods

	public override void Show()
	{
		titleLabel.text = player.title;

		UpdateInfo();

		base.Show();
	}

	void UpdateInfo()
	{
		var army = player.army;
		var armyFee = 0;

		//	TROOPS INFO //
		for (var i = 0; i < army.troops.Length; i++)
		{
			var troop = army.troops[i];
			// Assumes the sort bar has at least as many slots as the army has troops, each holding
			// a CreatureInfo.
			var creatureInfo = sortBar.slots[i] as CreatureInfo;

			if (troop.count > 0)
			{
				var creature = CreatureResource.GetCreatureByIndex(troop.type);

				creatureInfo.SetCreature(creature.name, troop.count, creature.icon);
				// Weekly upkeep is count times fee; e.g. 10 troops at fee 5 add 50.
				armyFee += troop.count * creature.fee;
			}
			else
			{
				creatureInfo.SetCreature(null);
			}
		}

		//	BALANCE INFO //
		var salary = scenario.GetWeekSalary(player.rank) + player.bonus;
		var castleTax = scenario.GetWeekCastleTax(player.castles);

		salaryLabel.text = salary.ToString();
		castleLabel.text = castleTax.ToString();
		// Upkeep is shown negated and subtracted in the profit: salary 100, tax 40 and fee 50 show
		// -50 and 90.
		armyLabel.text = (-armyFee).ToString();
		profitLabel.text = (salary + castleTax - armyFee).ToString();
		expLabel.text = string.Format(EXP_FORMAT, player.rank + 1, player.exp, player.nextExpRank);

		//	ARTIFACTS INFO //
		artifacts.Clear();

		for (var i = 0; i < artifactManager.artifacts.Length; i++)
		{
			var artifact = artifactManager.artifacts[i];

			if (player.GetArtifact(artifact.type))
			{
				artifacts.Add(artifact);
			}
		}

		// Buttons beyond the owned count are disabled and keep whatever icon they had.
		for (var i = 0; i < artifactButtons.Count; i++)
		{
			if (artifacts.Count > i)
			{
				artifactButtons[i].disable = false;

				(artifactButtons[i].view as UIArtifactButtonView).icon = artifacts[i].icon;
			}
			else
			{
				artifactButtons[i].disable = true;
			}
		}
	}

	void Update()
	{
		// Escape is ignored while any of this screen's dialogs is open, so one press cannot close
		// the screen under a dialog.
		if (view.show && !creatureInfoDialog.show && !creatureDismissDialog.show && !itemInfoDialog.show)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				isFocused = true;
			}

			if (isFocused && Input.GetKeyUp(KeyCode.Escape))
			{
				isFocused = false;
				Close();
			}
		}
	}

	#endregion
}
