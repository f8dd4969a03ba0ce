using System.Linq;
using UnityEngine;
using Xunit;
using static WorldMapScene;

/// <summary>Recruiting, towns, the capital and attacks on castles and crypts, on the "Map1" scene through taps and the dialogs' buttons.</summary>
public class WorldDialogsTests : EngineTest
{
	static Castle castle;
	static Crypt crypt;
	static Barrack barrack;

	/// <summary>A barrack at (4,2) selling two archers, the castle Avalon at (4,4) with Mordred's contract and a knight barrack,
	/// the crypt of Merlin at (2,5) holding the Boots.</summary>
	static void Setup()
	{
		var creatures = CreatureResource.Find().creatures;
		barrack = Site<Barrack>("Archers", 4, 2);
		barrack.creature = creatures[1];
		barrack.startPopulation = 2;
		castle = Site<Castle>("Avalon", 4, 4);
		castle.reward = 500;
		castle.level = 1;
		castle.leadership = 50;
		castle.contract = Add<Contract>("Mordred", null);
		castle.contract.person = "Mordred";
		castle.contract.reward = 200;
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
		town.portLocation = Add<Transform>("Port", null, At(8, 3));
		town.crypts = new[] { crypt };
		var dialog = hud.townDialog;
		var pages = Add<UIScreen>("Pages", dialog.view.transform);
		dialog.reportScreen = Tab<ReportScreen>(dialog, pages);
		dialog.shipShopScreen = Tab<ShipShopScreen>(dialog, pages);
		dialog.shipShopScreen.ship = HeroController.Find().shipPrefab;
		dialog.contractScreen = Tab<ContractScreen>(dialog, pages);
		Tab<SiegeShopScreen>(dialog, pages).catapult = Add<Catapult>("Catapult", prefabs);
		var attack = hud.attackDialog;
		attack.creatureInfos = Enumerable.Range(0, 5).Select(i => BattleScene.Fill(Add<CreatureInfo>("Troop" + i, attack.view.transform))).ToArray();
		foreach (var page in new[] { "Briefing", "Visit" }) BattleScene.Fill(Add<UIText>(page, hud.capitalDialog.type.transform));
	}

	/// <summary>A town tab: its screen on a layer of the dialog's pages, and its tab button.</summary>
	static T Tab<T>(TownDialog dialog, UIScreen pages) where T : ScreenController
	{
		var view = Add<UILayer>(typeof(T).Name, pages.transform);
		pages.layers.Add(view);
		var screen = view.gameObject.AddComponent<T>();
		screen.view = view;
		screen.screen = pages;
		var tab = Add<UITabButton>("Tab", dialog.view.transform, new Vector3(-300 + dialog.tabButtons.Count * 60, 250, 0));
		tab.size = new Vector2(50, 40);
		dialog.tabButtons.Add(tab);
		dialog.controllers = dialog.controllers.Concat(new ScreenController[] { screen }).ToArray();
		return BattleScene.Fill(screen);
	}

	static T Site<T>(string name, int x, int y) where T : InteractiveElement
	{
		var site = Place<T>(name, x, y);
		site.obstacle = true;
		return site;
	}

	/// <summary>Sets a path to block (x, y), walks it and waits until the hero stands.</summary>
	static void Walk(int x, int y)
	{
		Taps.Tap(At(x, y));
		Taps.Tap(At(x, y));
		for (int i = 0; i < 200 && Hero.Find().isMoving; i++) EngineHost.Frame();
		EngineHost.Frame();
	}

	[Fact]
	public void J22_CastleNeedsTheSiegeWeaponThenIsCapturedWithRewardAndContractBonus()
	{
		PlayerPrefs.SetString("player.0.contract", "Mordred");
		var player = Load(Setup);
		var dialog = hud.attackDialog;
		Walk(4, 4);
		Assert.True(dialog.show);
		Assert.Equal("Castle Avalon", dialog.nameLabel.text);
		Assert.Contains(dialog.creatureInfos, info => info.modifiable && info.countLabel.text != "");
		Assert.True(dialog.attackButton.disable);
		Assert.Equal("Required for castle siege.", dialog.infoLabel.text);
		Taps.Escape();
		Assert.False(dialog.show);

		player.siegeWeapon = true;
		EngineHost.RegisterScene("Battle", () => { });
		Walk(2, 2);
		Walk(4, 4);
		Assert.False(dialog.attackButton.disable);
		Taps.Click(dialog.attackButton);
		EngineHost.Frames(2);
		Assert.Equal("Battle", Application.loadedLevelName);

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
		player = Load(() => { Setup(); crypt.artifact = null; });
		Taps.Click(hud.rewardDialog.doneButton);
		Assert.NotEqual(0, player.grailMap);
	}

	static bool Page(int i) { return hud.capitalDialog.type.transform.GetChild(i).GetComponent<UIText>().show; }

	[Fact]
	public void J21_TheBriefingIsShownOnceThenTheCapitalGreetsVisits()
	{
		var player = Load(Setup, intro: false);
		Assert.True(hud.capitalDialog.show && Page(0) && !Page(1));
		Taps.Click(hud.capitalDialog.doneButton);
		Assert.False(hud.capitalDialog.show);
		Assert.True(player.intro);

		Walk(0, 0);
		Assert.True(hud.capitalDialog.show && Page(1) && !Page(0));
		Taps.Escape();
		Assert.False(hud.capitalDialog.show);
	}

	[Fact]
	public void J17_RecruitRefusesForRankPopulationFreeSlotAndMoney()
	{
		PlayerPrefs.SetString("player.0.army", "0:20;1:10;0:1;0:1;0:1");
		PlayerPrefs.SetInt("player.0.enemy.Avalon.defeated", 1);
		var player = Load(Setup);
		var dialog = hud.recruitDialog;
		Walk(4, 2);
		Assert.True(dialog.show && dialog.recruitButton.disable);
		Assert.Equal("Require rank 2", dialog.infoLabel.text);
		Taps.Click(dialog.exitButton);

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
		var siege = (SiegeShopScreen)dialog.controllers[3];
		Assert.Equal("Required for castle siege.", siege.infoLabel.text);
		Taps.Click(siege.buyButton);
		Assert.True(player.siegeWeapon && siege.buyButton.disable);
		Assert.Equal(100, player.money);
		Taps.Click(dialog.exitButton);
		Assert.False(dialog.show);
	}
}
