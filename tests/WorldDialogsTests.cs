/*
 * Tests the world-map dialogs end to end. Each test loads the scene with Setup or Screens as its
 * builder, walks or taps the hero to a site, and checks labels, button states and the player's
 * money, army and flags. Battles are never played. A test registers an empty "Battle" scene so the
 * attack can load it, writes the outcome into PlayerPrefs, and loads the map again with the same
 * builder to see the reward. The builders keep what they make in static fields or leave it to be
 * found by type, so tests read those objects only after Load has run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static WorldMapScene;
using static SceneKit;

/// <summary>Recruiting, towns, the capital, attacks on castles and crypts, the magic guild and the hero, magic book,
/// grail map and contract screens, on the "Map1" scene through taps and the dialogs' buttons.</summary>
public class WorldDialogsTests : EngineTest
{
	/// <summary>
	/// Set by Setup on each load. A later builder such as the crypt test's lambda can change these
	/// sites only after Setup has run inside it.
	/// </summary>
	static Castle castle;
	static Crypt crypt;
	static Barrack barrack;

	/// <summary>A barrack at (4,2) selling two archers, the castle Avalon at (4,4) with Mordred's contract and a knight barrack,
	/// the crypt of Merlin at (2,5) holding the Boots.</summary>
	static void Setup()
	{
		// Index 1 is sold as archers and index 2 as knights, matching the "Archer" and "Knight"
		// titles the tests read.
		var creatures = CreatureResource.Find().creatures;
		barrack = Site<Barrack>("Archers", 4, 2);
		barrack.creature = creatures[1];
		// Two is the whole stock: after the recruit test buys twice, the barrack reports no units
		// left.
		barrack.startPopulation = 2;
		castle = Site<Castle>("Avalon", 4, 4);
		castle.reward = 500;
		castle.level = 1;
		castle.leadership = 50;
		castle.contract = Add<Contract>("Mordred", null);
		castle.contract.person = "Mordred";
		castle.contract.reward = 200;
		// The knight barrack shares the castle's transform and position, so a defeated castle's
		// recruiting happens at (4,4) itself.
		castle.barrack = Add<Barrack>("Knights", castle.goTransform, castle.position);
		castle.barrack.creature = creatures[2];
		castle.barrack.startPopulation = 5;
		crypt = Site<Crypt>("Merlin", 2, 5);
		crypt.level = 1;
		crypt.leadership = 50;
		crypt.barrack = Add<Barrack>("Ghosts", crypt.goTransform, crypt.position);
		crypt.artifact = Add<Artifact>("Boots", null);
		crypt.artifact.type = ArtifactType.Boots;
		var town = Site<Town>("Camlann", 6, 3);
		// The port is two cells east of the town, at (8,3).
		town.portLocation = Add<Transform>("Port", null, At(8, 3));
		// The town's rumour screen names this crypt, which the town test checks with "tomb of
		// Merlin".
		town.crypts = new[] { crypt };
		var dialog = hud.townDialog;
		var pages = Add<UIScreen>("Pages", dialog.view.transform);
		dialog.reportScreen = Tab<ReportScreen>(dialog, pages);
		dialog.shipShopScreen = Tab<ShipShopScreen>(dialog, pages);
		dialog.shipShopScreen.ship = HeroController.Find().shipPrefab;
		dialog.contractScreen = Tab<ContractScreen>(dialog, pages);
		Tab<SiegeShopScreen>(dialog, pages).catapult = Add<Catapult>("Catapult", prefabs);
		var attack = hud.attackDialog;
		// Five troop infos, one per slot, because the tests' armies fill up to five troops.
		attack.creatureInfos = Enumerable.Range(0, 5).Select(i => SceneKit.Fill(Add<CreatureInfo>("Troop" + i, attack.view.transform))).ToArray();
	}

	/// <summary>A town tab: its screen on a layer of the dialog's pages, and its tab button.</summary>
	static T Tab<T>(TownDialog dialog, UIScreen pages) where T : ScreenController
	{
		// Each screen lives on its own layer under the shared pages screen and is registered in
		// its layers list.
		var view = Add<UILayer>(typeof(T).Name, pages.transform);
		pages.layers.Add(view);
		var screen = view.gameObject.AddComponent<T>();
		screen.view = view;
		screen.screen = pages;
		// Tab buttons are laid out 60 apart from x -300 in the order they are added. Setup's order
		// makes tabButtons 0 to 3 the report, ship, contract and siege tabs, which the town test
		// clicks by index.
		var tab = Add<UITabButton>("Tab", dialog.view.transform, new Vector3(-300 + dialog.tabButtons.Count * 60, 250, 0));
		tab.size = new Vector2(50, 40);
		dialog.tabButtons.Add(tab);
		// The array is rebuilt with the new screen appended, so controllers keeps the same indices
		// as tabButtons; the town test casts controllers[3] to the siege screen.
		dialog.controllers = dialog.controllers.Concat(new ScreenController[] { screen }).ToArray();
		return SceneKit.Fill(screen);
	}

	static T Site<T>(string name, int x, int y) where T : InteractiveElement
	{
		var site = Place<T>(name, x, y);
		// Sites are obstacles, unlike the chests placed in the exploration tests.
		site.obstacle = true;
		return site;
	}

	/// <summary>The guild at (4,6) selling Fireball (300) and Heal (100), an artifact of each type, Mordred's contract,
	/// the hero screen as tab 0 (five troop slots in its sort bar, two artifact buttons, its creature, dismiss and item
	/// dialogs), the magic book (tab 1) and the contract info (tab 2).</summary>
	static void Screens()
	{
		var magic = Add<MagicController>("MagicController", null);
		// The prices add up to the test's purse: Fireball 300 plus two Heals at 100 spends 500
		// down to 0.
		magic.scrolls = new[] { Scroll("Fireball", 300), Scroll("Heal", 100) };
		Site<MagicGuild>("Guild", 4, 6).scrolls = magic.scrolls;
		var guild = hud.magicGuildDialog;
		guild.spellViews = magic.scrolls.Select(s => SceneKit.Fill(Add<UISpellView>("Spell", guild.view.transform))).ToArray();
		guild.spellButtons.AddRange(Buttons<UIButtonView>(guild.view.transform));
		// One artifact per ArtifactType value, each with a "<type> of legend" description that the
		// hero test reads back for the Sack.
		Add<ArtifactManager>("Artifacts", null).artifacts = ((ArtifactType[])Enum.GetValues(typeof(ArtifactType))).Select(type => {
			var artifact = Add<Artifact>(type.ToString(), null);
			artifact.type = type;
			artifact.longDescription = type + " of legend";
			return artifact;
		}).ToArray();
		var contract = Add<Contract>("Mordred", null);
		contract.person = "Mordred";
		contract.reward = 200;
		Popup<CreatureInfoDialog>();
		Popup<CreatureDismissDialog>();
		// The item dialog gets a PlaneNineEditor component on its own game object and keeps it in
		// its field.
		Popup<ItemInfoDialog>().planeNineEditor = Find<ItemInfoDialog>().gameObject.AddComponent<PlaneNineEditor>();
		var hero = Screen<HeroInfoScreen>("HeroInfoScreen");
		hero.sortBar.position = new Vector3(0, 100, 0);
		hero.sortBar.size = new Vector2(500, 100);
		for (int i = 0; i < 5; i++) {
			// Five slots 100 apart in the sort bar. The high animation speed lets a dragged slot
			// settle within the ten frames the hero test waits.
			var slot = SceneKit.Fill(Add<CreatureInfo>("Slot" + i, hero.sortBar.transform, new Vector3(-200 + i * 100, 100, 0)));
			slot.size = new Vector2(80, 80);
			slot.animationSpeed = 1000;
			hero.sortBar.slots.Add(slot);
		}
		hero.artifactButtons.AddRange(Buttons<UIArtifactButtonView>(hero.view.transform));
		var book = Screen<MagicInfoScreen>("MagicInfoScreen");
		book.pageView = SceneKit.Fill(Add<UIPageView>("Pages", book.transform));
		book.pageView.buttons.AddRange(Buttons<UIScrollButtonView>(book.pageView.transform));
		var info = Screen<ContractInfoScreen>("ContractInfoScreen");
	}

	static MagicScroll Scroll(string name, int price)
	{
		var scroll = Add<MagicScroll>(name, null);
		scroll.price = price;
		scroll.description = name + " spell";
		return scroll;
	}

	/// <summary>
	/// Takes the first object of type T that Unity finds in the scene and casts it back to T.
	/// </summary>
	static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	/// <summary>A dialog that its screen shows and hides itself (not a state), hidden at first.</summary>
	static T Popup<T>() where T : Dialog
	{
		// Added without a parent, with a UILayer on the same object as its view.
		var dialog = Add<T>(typeof(T).Name, null);
		dialog.view = dialog.gameObject.AddComponent<UILayer>();
		SceneKit.Fill(dialog).show = false;
		return dialog;
	}

	/// <summary>Two buttons in a row at y -100, each with a filled view of type V.</summary>
	static UIButton[] Buttons<V>(Transform parent) where V : UIButtonView
	{
		return new[] { 0, 1 }.Select(i => {
			var button = Add<UIButton>("Button" + i, parent, new Vector3(-200 + i * 100, -100, 0));
			button.size = new Vector2(80, 40);
			button.view = SceneKit.Fill(button.gameObject.AddComponent<V>());
			return button;
		}).ToArray();
	}


	/// <summary>
	/// Money adds up as 500 at the start plus the castle's 500 and the contract's 200. The victory
	/// dialog shows 700, and the total becomes 1200.
	/// </summary>
	[Fact]
	public void J22_CastleNeedsTheSiegeWeaponThenIsCapturedWithRewardAndContractBonus()
	{
		// The contract has to be taken before loading so that the capture finishes it and adds its
		// reward.
		PlayerPrefs.SetString("player.0.contract", "Mordred");
		var player = Load(Setup);
		var dialog = hud.attackDialog;
		Walk(4, 4);
		Assert.True(dialog.show);
		Assert.Equal("Castle Avalon", dialog.nameLabel.text);
		// At least one troop info is modifiable and shows a count, so the player's army is listed
		// in the attack dialog.
		Assert.Contains(dialog.creatureInfos, info => info.modifiable && info.countLabel.text != "");
		Assert.True(dialog.attackButton.disable);
		Assert.Equal("Required for castle siege.", dialog.infoLabel.text);
		Taps.Escape();
		Assert.False(dialog.show);

		// The dialog opens on arrival, so the hero steps away to (2,2) and back to reopen it with
		// the siege weapon in hand.
		player.siegeWeapon = true;
		EngineHost.RegisterScene("Battle", () => { });
		Walk(2, 2);
		Walk(4, 4);
		Assert.False(dialog.attackButton.disable);
		// The state queue is read before the click. After the battle scene loads, it must hold
		// exactly one Attack.
		var queue = PlayerController.Find().states;
		Taps.Click(dialog.attackButton);
		EngineHost.Frames(2);
		Assert.Equal("Battle", Application.loadedLevelName);
		Assert.Equal(new[] { PlayerController.State.Attack }, queue);

		// Stands in for a won battle: the saved enemy is marked defeated and the player state is
		// set to Victory before the map is loaded again.
		Enemy.Load("player.0.enemy").defeated = true;
		PlayerPrefs.SetInt("player.0.state", (int)Player.State.Victory);
		player = Load(Setup);
		Assert.True(hud.congratulationDialog.show);
		Assert.Equal("700", hud.congratulationDialog.rewardLabel.text);
		Taps.Click(hud.congratulationDialog.doneButton);
		Assert.Equal(1200, player.money);
		Assert.Equal(1, player.castles);
		Assert.True(castle.defeated);
		Assert.DoesNotContain(Contract.FindAll(), c => !c.finished);
	}

	[Fact]
	public void J22_ACryptGivesItsArtifactThenAMapPiece()
	{
		var player = Load(Setup);
		EngineHost.RegisterScene("Battle", () => { });
		Walk(2, 5);
		Assert.Equal("Crypt of Merlin", hud.attackDialog.nameLabel.text);
		Assert.False(hud.attackDialog.attackButton.disable);
		Taps.Click(hud.attackDialog.attackButton);
		EngineHost.Frames(2);
		Assert.Equal("Battle", Application.loadedLevelName);

		PlayerPrefs.SetInt("player.0.state", (int)Player.State.Victory);
		player = Load(Setup);
		Assert.Equal("Boots", hud.rewardDialog.artifactView.titleLabel.text);
		Taps.Click(hud.rewardDialog.doneButton);
		Assert.True(player.GetArtifact(ArtifactType.Boots));

		PlayerPrefs.SetInt("player.0.state", (int)Player.State.Victory);
		// Setup runs first so that crypt points at the new scene's crypt before its artifact is
		// cleared.
		player = Load(() => { Setup(); crypt.artifact = null; });
		Taps.Click(hud.rewardDialog.doneButton);
		Assert.NotEqual(0, player.grailMap);
	}

	/// <summary>
	/// An indicator is read by which of its child views is shown, child i here.
	/// </summary>
	static bool Shown(UIIndicator indicator, int i) { return indicator.transform.GetChild(i).GetComponent<UIView>().show; }

	[Fact]
	public void J21_TheBriefingIsShownOnceThenTheCapitalGreetsVisits()
	{
		// With intro false, the capital's dialog opens on load showing type 0, the briefing.
		// Closing it sets the intro flag, and a later visit to (0,0) shows type 1 instead.
		var player = Load(Setup, intro: false);
		Assert.True(hud.capitalDialog.show && Shown(hud.capitalDialog.type, 0) && !Shown(hud.capitalDialog.type, 1));
		Taps.Click(hud.capitalDialog.doneButton);
		Assert.False(hud.capitalDialog.show);
		Assert.True(player.intro);

		Walk(0, 0);
		Assert.True(hud.capitalDialog.show && Shown(hud.capitalDialog.type, 1) && !Shown(hud.capitalDialog.type, 0));
		Taps.Escape();
		Assert.False(hud.capitalDialog.show);
	}

	[Fact]
	public void J17_RecruitRefusesForRankPopulationFreeSlotAndMoney()
	{
		// Five troops fill every slot. Troop 1 holds 10 of the type the Archers barrack sells, so
		// recruiting there adds to it, while knights need a free slot.
		PlayerPrefs.SetString("player.0.army", "0:20;1:10;0:1;0:1;0:1");
		// Marks Avalon as already defeated, so walking to (4,4) opens recruiting at its knight
		// barrack instead of an attack.
		PlayerPrefs.SetInt("player.0.enemy.Avalon.defeated", 1);
		var player = Load(Setup);
		var dialog = hud.recruitDialog;
		Walk(4, 2);
		Assert.True(dialog.show && dialog.recruitButton.disable);
		Assert.Equal("Require rank 2", dialog.infoLabel.text);
		Taps.Click(dialog.exitButton);

		// Two recruits at 30 each take the money from 500 to 440 and troop 1 from 10 to 12. That
		// empties the barrack's stock of two.
		player.exp = 150;
		Walk(2, 2);
		Walk(4, 2);
		Taps.Click(dialog.recruitButton);
		Taps.Click(dialog.recruitButton);
		Assert.Equal(12, player.army.troops[1].count);
		Assert.Equal(440, player.money);
		Assert.True(dialog.recruitButton.disable);
		Assert.Equal("No avilable units", dialog.infoLabel.text);
		Taps.Click(dialog.exitButton);

		player.exp = 500;
		Walk(4, 4);
		Assert.Equal("Knight", dialog.titleLabel.text);
		Assert.Equal("No free slots", dialog.infoLabel.text);
		Taps.Escape();

		player.army.Dismiss(player.army.troops[4]);
		// Dismissing the fifth troop frees a slot. With 50 gold, the slider shows but the button
		// stays disabled, and a click leaves the freed slot empty.
		player.money = 50;
		Walk(2, 2);
		Walk(4, 4);
		Assert.True(dialog.recruitButton.disable && dialog.slider.show && !dialog.info.show);
		Taps.Click(dialog.recruitButton);
		Assert.Equal(0, player.army.troops[4].count);
	}

	[Fact]
	public void J18_ATownTellsRumoursRentsAShipOffersContractsAndSellsTheSiegeWeapon()
	{
		var player = Load(Setup);
		var dialog = hud.townDialog;
		// A catapult price of 300 makes the purse go from 500 to 400 after the ship and to 100
		// after the catapult.
		ScreenController.Find<SiegeShopScreen>().catapult.price = 300;
		Walk(6, 3);
		Assert.Contains("tomb of Merlin", dialog.reportScreen.infoLabel.text);

		Taps.Click(dialog.tabButtons[1]);
		Taps.Click(dialog.shipShopScreen.buyButton);
		Assert.NotNull(HeroController.Find().ship);
		Assert.Equal(400, player.money);

		Taps.Click(dialog.tabButtons[2]);
		Assert.Equal("Mordred", dialog.contractScreen.personLabel.text);
		Taps.Click(dialog.contractScreen.acceptButton);
		Assert.Equal("Mordred", player.contract);

		Taps.Click(dialog.tabButtons[3]);
		// Read through controllers[3], which Tab filled in the same order as tabButtons.
		var siege = (SiegeShopScreen)dialog.controllers[3];
		Assert.Equal("Required for castle siege.", siege.infoLabel.text);
		Taps.Click(siege.buyButton);
		Assert.True(player.siegeWeapon && siege.buyButton.disable);
		Assert.Equal(100, player.money);
		Taps.Click(dialog.exitButton);
		Assert.False(dialog.show);
	}

	[Fact]
	public void J20_J27_ScrollsBoughtInTheGuildWhileMoneyLastsFillTheMagicBook()
	{
		// Screens does not place the barrack, castle or crypt. The guild at (4,6) is the only
		// site.
		var player = Load(Screens);
		var dialog = hud.magicGuildDialog;
		Walk(4, 6);
		Assert.True(dialog.show);
		Assert.Equal("Heal", dialog.spellViews[1].titleLabel.text);
		Taps.Click(dialog.spellButtons[0]);
		Taps.Click(dialog.spellButtons[1]);
		Taps.Click(dialog.spellButtons[1]);
		Assert.Equal(0, player.money);
		Assert.Equal("2", dialog.spellViews[1].countLabel.text);
		Assert.True(dialog.spellButtons[0].disable && dialog.spellButtons[1].disable);
		Taps.Click(dialog.doneButton);
		Assert.False(dialog.show);

		// Player status bar tab 1 opens the magic book, listing the bought scrolls with counts of
		// 1 Fireball and 2 Heal.
		Taps.Click(hud.playerStatusBar.tabButtons[1]);
		var book = ScreenController.Find<MagicInfoScreen>();
		var views = book.pageView.buttons.Select(b => (UIScrollButtonView)b.view).ToArray();
		Assert.Equal(new[] { "Fireball", "1", "Heal", "2" }, new[] { views[0].titleLabel.text, views[0].countLabel.text, views[1].titleLabel.text, views[1].countLabel.text });
		Taps.Click(book.pageView.buttons[1]);
		var item = Find<ItemInfoDialog>();
		Assert.Equal("Heal spell", item.textLabel.text);
		// The first Escape closes only the item dialog and leaves the book open; the second closes
		// the book.
		Taps.Escape();
		Assert.True(book.view.show && !item.show);
		Taps.Escape();
		Assert.False(book.view.show);
	}

	[Fact]
	public void J27_TheGrailMapShowsFoundPiecesAndContractInfoTheOpenContractOnly()
	{
		// A saved grail value of 5 turns off elements 0 and 2 of the puzzle, matching bits 0 and 2
		// of binary 101.
		PlayerPrefs.SetInt("player.0.grail", 5);
		PlayerPrefs.SetString("player.0.contract", "Mordred");
		Load(Screens);
		Taps.Click(hud.playerStatusBar.tabButtons[4]);
		var pieces = ScreenController.Find<GrailMapScreen>().puzzle.elements.Select(e => e.meshRenderer.enabled).ToArray();
		Assert.Equal(new[] { false, true, false, true }, pieces.Take(4));
		Taps.Click(ScreenController.Find<GrailMapScreen>().doneButton);

		var info = ScreenController.Find<ContractInfoScreen>();
		Taps.Click(hud.playerStatusBar.tabButtons[2]);
		// Child 1 of the indicator is shown while the contract is open. Once it is completed,
		// child 0 is shown.
		Assert.True(Shown(info.indicator, 1) && !Shown(info.indicator, 0));
		Assert.Equal("Mordred", info.personLabel.text);
		Assert.Equal("200", info.rewardLabel.text);
		Taps.Click(info.doneButton);
		Contract.Find("Mordred").completed = true;
		Taps.Click(hud.playerStatusBar.tabButtons[2]);
		Assert.True(Shown(info.indicator, 0) && !Shown(info.indicator, 1));
	}

	[Fact]
	public void J26_TheHeroScreenReordersByDragShowsAndDismissesTroopsButNotTheLastAndTellsIncomeRankAndArtifacts()
	{
		// Twenty of type 0 and ten of type 1. The hero screen's army line shows their upkeep, -50,
		// which falls to -20 once the ten archers are dismissed.
		PlayerPrefs.SetString("player.0.army", "0:20;1:10");
		var player = Load(Screens);
		player.exp = 200;
		player.AddArtifact(ArtifactType.Sack);
		Taps.Tap(At(2, 2));
		var screen = ScreenController.Find<HeroInfoScreen>();
		Assert.True(screen.view.show);
		// The profit line is salary plus army: 250 + (-50) = 200.
		Assert.Equal(new[] { "Captain", "Rank 2 (Exp 200/500)", "250", "-50", "200" },
			new[] { screen.titleLabel.text, screen.expLabel.text, screen.salaryLabel.text, screen.armyLabel.text, screen.profitLabel.text });

		// Copied before the drag because sortBar.slots is reordered by it. The array keeps the
		// original objects, while the list gives the new order.
		var slots = screen.sortBar.slots.ToArray();
		var camera = UIManager.current.uiCamera;
		var second = slots[1].position;
		// A drag is a mouse press on slot 0, a held move to slot 1's point and a release. Ten
		// frames then let the slot settle, after which the first two troops are swapped.
		EngineHost.SetMouse(camera.WorldToScreenPoint(slots[0].position), true);
		EngineHost.Frame();
		EngineHost.SetMouse(camera.WorldToScreenPoint(second), true);
		EngineHost.Frame();
		EngineHost.SetMouse(camera.WorldToScreenPoint(second), false);
		EngineHost.Frames(10);
		Assert.Equal(new[] { 1, 0 }, player.army.troops.Take(2).Select(t => t.type));
		Assert.Equal(second, slots[0].position);

		// After the swap the archers are first, so the slot first dragged away now shows an empty
		// count once they are dismissed.
		Taps.Click(slots[1]);
		var info = Find<CreatureInfoDialog>();
		Assert.Equal("Archer", info.titleLabel.text);
		Taps.Click(info.dismissButton);
		Taps.Click(Find<CreatureDismissDialog>().confirmButton);
		Assert.Equal(0, player.army.troops[0].count);
		Assert.Equal("", ((CreatureInfo)screen.sortBar.slots[0]).countLabel.text);
		Assert.Equal("-20", screen.armyLabel.text);
		Taps.Click(slots[0]);
		Assert.Equal("Peasant", info.titleLabel.text);
		// The peasants are then the only troop left with a count, and dismissing them is refused.
		Assert.True(info.dismissButton.disable);
		Taps.Escape();

		// Only the Sack was added, so the second artifact button is disabled.
		Assert.True(screen.artifactButtons[1].disable);
		Taps.Click(screen.artifactButtons[0]);
		Assert.Equal(new[] { "Sack", "Sack of legend" }, new[] { Find<ItemInfoDialog>().titleLabel.text, Find<ItemInfoDialog>().textLabel.text });
	}
}
