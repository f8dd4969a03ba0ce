/*
 * Drives the human player's side of a battle by turning battlefield gestures and HUD buttons into
 * moves, attacks, defence, spell casts, creature info and surrender. Awake wires the HUD and input
 * events. When one of the player's creatures starts its turn, OnUnitTurnStarted works out the
 * reachable and attackable blocks, highlights them and shows the HUD. A gesture runs touch, then
 * move, then tap or swipe: the touch picks a command from the block hit, move updates the cursors,
 * and the release carries the command out. The command field is the mode shared by all handlers,
 * and castCount limits spells per session.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBattleController : FactionController {
	/// <summary>
	/// Fraction of the army's cost charged to surrender, e.g. a cost of 1000 gives RoundToInt(250)
	/// = 250.
	/// </summary>
	private const float SURRENDER_TAX = 0.25f;
	private const string INFO_STRING = "You can cast a spell only once per turn.";
	private const int INFO_LAYER = 12;

	/// <summary>
	/// Frame indices for attackCursor; the two cursor frame sets are separate, so CAST_MAGIC and
	/// MOVE_CURSOR may share a value.
	/// </summary>
	private const int MELEE_ATTACK = 0;
	private const int RANGE_ATTACK = 1;
	private const int CAST_MAGIC = 2;

	private const int MOVE_CURSOR = 2;
	private const int POINT_CURSOR = 3;

	/// <summary>
	/// Move cursor sizes: full size for a plain move path, smaller when the path leads to a melee
	/// attack position.
	/// </summary>
	private const float DEFAULT_SIZE = 1.0f;
	private const float MOVE_SIZE = 0.6f;
	/// <summary>
	/// Seconds between the end of the battle and the statistics screen.
	/// </summary>
	private const float DELAY = 1.0f;

	/// <summary>
	/// Input mode shared by all handlers; None means no pending action.
	/// </summary>
	public enum Command{
		None,
		Move,
		Attack,
		Cast,
		Info
	}

	/// <summary>
	/// Set to Attack or Move by a touch and carried out by the following tap or swipe.
	/// </summary>
	private Command command;
	
	public Player player;
	public CreatureResource creatureResource;
	public EnemyBattleController enemy;
	public Vector3 defaultRotation;
	public Creature activeCreature;
	public Cursor attackCursor;
	public Cursor moveCursor;
	public Vector3 cursorHeight;
	public int castPerSession = 1;
	
	/// <summary>
	/// Rebuilt at the start of each creature turn; creatureBlock is the block under the active
	/// creature.
	/// </summary>
	public List<BattleFieldBlock> movementBlocks;
	public List<BattleFieldBlock> targetBlocks;
	public List<BattleFieldBlock> castBlocks;
	public BattleFieldBlock creatureBlock;

	private BattleHUD hud;
	private bool victory;

	/// <summary>
	/// targetBlock is the enemy chosen on touch; attackBlock is the block the melee attacker will
	/// strike from.
	/// </summary>
	private BattleFieldBlock targetBlock;
	private BattleFieldBlock attackBlock;
	private MagicScroll magicScroll;
	private int castCount;
	private Camera gameCamera;
	/// <summary>
	/// True only between a touch made while a creature is active and the next tap or swipe, so each
	/// gesture acts at most once.
	/// </summary>
	private bool focused;

	/// <summary>
	/// Subscribes every input and HUD handler; the main camera is cached so info mode can toggle
	/// INFO_LAYER in its culling mask.
	/// </summary>
	void Awake () {
		hud = UIController.Find<BattleHUD>();
		hud.gameObjectController.onGameObjectTap += OnGameObjectTap;
		hud.gameObjectController.onGameObjectSwipe += OnGameObjectSwipe;
		hud.gameObjectController.onGameObjectMove += OnGameObjectMove;
		hud.gameObjectController.onGameObjectTouch += OnGameObjectTouch;
		hud.gameObjectController.onGameObjectDoubleTap += OnGameObjectDoubleTap;
		hud.onDefenceButtonClicked += OnDefenceButtonClicked;
		hud.onMagicButtonClicked += OnMagicButtonClicked;
		hud.onInfoButtonClicked += OnInfoButtonClicked;
		hud.onSurrenderButtonClicked += OnSurrenderButtonClicked;
		hud.magicScreenDialog.onScrollSelected += OnScrollSelected;
		hud.surrenderDialog.onSurrender += OnSurrender;
		battleScenario.onNextSession += OnNextSession;
		gameCamera = Camera.main;
	}

	/// <summary>
	/// Charges the tax; on success it ends the turn, finishes the scenario and shows a defeat
	/// screen whose Done button calls player.Surrender. If payment fails, only the dialog closes.
	/// </summary>
	private void OnSurrender(SurrenderDialog surrenderDialog){
		int tax = Mathf.RoundToInt(player.army.GetCost() * SURRENDER_TAX);
		if(player.Payment(tax)){
			EndTurn();
			battleScenario.Finished();

			Statistics statistics = UIController.Find<Statistics>();
			SoundManager.PlayClip(SoundManager.Clip.Defeat);
			statistics.Show(false, player.army, enemy.army, player);
			statistics.onDoneClicked += s=> player.Surrender();
		}
		else{
			surrenderDialog.Close();
		}
	}

	private void OnSurrenderButtonClicked(BattleHUD hud){
		// Computed the same way as in OnSurrender, so the dialog shows the amount that will be
		// charged.
		int tax = Mathf.RoundToInt(player.army.GetCost() * SURRENDER_TAX);
		hud.surrenderDialog.Show(tax, !player.Payment(tax, true));
	}

	private void OnInfoButtonClicked(BattleHUD hud){
		SetInfoMode(true);
	}

	/// <summary>
	/// A new session restores the cast allowance and clears the spell icon on the magic button.
	/// </summary>
	private void OnNextSession(BattleScenario battleScenario){
		castCount = 0;
		hud.UpdateMagicButtonView(null, false);
	}

	private void OnMagicButtonClicked(BattleHUD hud){
		// Leaving info mode first restores the normal highlights before the spell list opens.
		if(command == Command.Info) SetInfoMode(false);
		hud.magicScreenDialog.Show();
	}

	private void OnScrollSelected(MagicScreenDialog dialog, MagicScroll scroll){
		dialog.Close();
		if(castCount < castPerSession){
			magicScroll = scroll;
			command = Command.Cast;

			// Old cast highlights are cleared before castBlocks is rebuilt, so stale blocks are
			// reset; the movement and target highlights are then hidden in favour of the new cast
			// targets.
			HighlightCastBlocks(false);
			UpdateCastTargets(scroll.target);
			HighlightBlocks(false);
			HighlightCastBlocks(true);
			hud.UpdateMagicButtonView(magicScroll.icon, false);
		}
		else{
			hud.infoDialog.Show(INFO_STRING);
		}
	}

	private void OnDefenceButtonClicked(BattleHUD hud){
		// Any pending info or cast mode is cancelled first, then the active creature, if any,
		// defends.
		if(command == Command.Info){
			SetInfoMode(false);
			command = Command.None;
		}
		else if(command == Command.Cast){
			HighlightCastBlocks(false);
			// The second argument turns true once castCount reaches castPerSession.
			hud.UpdateMagicButtonView(null, castCount >= castPerSession);
			command = Command.None;
		}
		if(activeCreature != null) Defence();
	}

	public override void Victory(){
		EndTurn();
		victory = true;
		// Unity's Invoke looks the method up by name, so ShowStatistics must keep that name.
		Invoke("ShowStatistics", DELAY);
	}
	
	public override void Defeat(){
		EndTurn();
		victory = false;
		Invoke("ShowStatistics", DELAY);
	}

	public void ShowStatistics(){
		Statistics statistics = UIController.Find<Statistics>();
		SoundManager.PlayClip((victory) ? SoundManager.Clip.Victory : SoundManager.Clip.Defeat);
		statistics.Show(victory, player.army, enemy.army, player);
		// The Done button reports the stored result to the player.
		statistics.onDoneClicked += s=> player.BattleComplete(victory);
	}

	/// <summary>
	/// Entering info mode hides whichever highlights the current mode shows and sets bit 12 of the
	/// culling mask (value 4096) so the info layer renders. Leaving it resets the command to None,
	/// restores the move/attack highlights and clears that bit.
	/// </summary>
	private void SetInfoMode(bool value){
		if(value){
			if(command == Command.Cast){
				HighlightCastBlocks(false);
				hud.UpdateMagicButtonView(null, castCount >= castPerSession);
				attackCursor.visible = false;
			}
			else{
				HighlightBlocks(false);
			}
			command = Command.Info;
			gameCamera.cullingMask |= (1 << INFO_LAYER);
			hud.infoButton.disable = true;
		}
		else{
			command = Command.None;
			HighlightBlocks(true);
			gameCamera.cullingMask &= ~(1 << INFO_LAYER);
			hud.infoButton.disable = false;
		}
	}

	/// <summary>
	/// Starts a gesture. Cast mode reuses the drag logic to place the cast cursor. Otherwise the
	/// touched block picks the command: an enemy in targetBlocks gives Attack, a reachable block
	/// gives Move, anything else gives None.
	/// </summary>
	private void OnGameObjectTouch(GameObject target, Vector3 point){
		if(activeCreature != null) focused = true;
		else return;

		if(command == Command.Info);
		else if(command == Command.Cast){
			OnGameObjectMove(target, point);
		}
		else if(activeCreature != null){
			BattleFieldBlock targetedBlock = world.GetBlock<BattleFieldBlock>(point);
			attackCursor.visible = false;
			moveCursor.visible = false;

			if(targetBlocks.Contains(targetedBlock)){
				targetBlock = targetedBlock;
				command = Command.Attack;

				// A ranged cursor appears only when Utils.IsRangeLow accepts the touch point
				// against the target's position.
				if(activeCreature.attackType == AttackType.Range){
					if(Utils.IsRangeLow(point, targetBlock.position, meleeAttackRange)){
						attackCursor.SetFrame(RANGE_ATTACK);
						attackCursor.visible = true;
						attackCursor.SetPosition(targetBlock.position + Vector3.left + cursorHeight, Vector3.right);
					}
				}
				else{
					// Melee attackers strike from their own block if already in range, otherwise
					// from the first point of the path toward the target.
					attackBlock = GetAttackBlock(targetBlock);

					if(attackBlock == targetedBlock || targetedBlock == targetBlock){
						// The melee cursor is shown only if the attacker can stand on attackBlock;
						// when that means moving, a reduced-size path cursor leads to it.
						if(attackBlock == creatureBlock || movementBlocks.Contains(attackBlock)){
							if(attackBlock != creatureBlock){
								moveCursor.SetSize(MOVE_SIZE);
								moveCursor.SetFrame(MOVE_CURSOR);
								moveCursor.SetPath(world.GetPath(activeCreature.position, attackBlock.position), 0);
							}
							attackCursor.SetFrame(MELEE_ATTACK);
							attackCursor.visible = true;
							// Placed midway between the two blocks and pointed from the attacker
							// toward the target.
							attackCursor.SetPosition(Vector3.Lerp(attackBlock.position, targetBlock.position, 0.5f) + cursorHeight, targetBlock.position - attackBlock.position);
						}
					}
				}
			}
			else if(movementBlocks.Contains(targetedBlock)){
				command = Command.Move;

				if(movementBlocks.Contains(targetedBlock)){
					moveCursor.SetSize(DEFAULT_SIZE);
					moveCursor.SetFrame(POINT_CURSOR);
					moveCursor.SetPath(world.GetPath(activeCreature.position, targetedBlock.position), 0);
				}
			}
			else{
				command = Command.None;
			}
		}
	}

	/// <summary>
	/// Updates the cursors while dragging and ignores drags not begun by a focused touch; the
	/// command chosen on touch is kept.
	/// </summary>
	private void OnGameObjectMove(GameObject target, Vector3 point){
		if(!focused) return;

		if(command == Command.Info);
		else if(command == Command.Cast){
			BattleFieldBlock castBlock = world.GetBlock<BattleFieldBlock>(point);
			attackCursor.visible = false;
			if(castBlocks.Contains(castBlock)){
				attackCursor.SetFrame(CAST_MAGIC);
				attackCursor.visible = true;
				attackCursor.SetPosition(castBlock.position + Vector3.left + cursorHeight, Vector3.right);
			}
		}
		else if(activeCreature != null){
			BattleFieldBlock targetedBlock = world.GetBlock<BattleFieldBlock>(point);
			attackCursor.visible = false;
			moveCursor.visible = false;

			if(targetedBlock != null){
				switch(command){
				case Command.Attack:
					if(activeCreature.attackType == AttackType.Range){
						if(Utils.IsRangeLow(point, targetBlock.position, meleeAttackRange)){
							attackCursor.SetFrame(RANGE_ATTACK);
							attackCursor.visible = true;
							attackCursor.SetPosition(targetBlock.position + Vector3.left + cursorHeight, Vector3.right);
						}
					}
					else{
						// With the finger on the target, the default block is used; elsewhere the
						// neighbour of the target facing the finger is chosen.
						attackBlock = (targetedBlock == targetBlock) ? GetAttackBlock(targetBlock) : GetAttackBlock(targetBlock, point);
						
						if(attackBlock == targetedBlock || targetedBlock == targetBlock){
							if(attackBlock == creatureBlock || movementBlocks.Contains(attackBlock)){
								if(attackBlock != creatureBlock){
									moveCursor.SetSize(MOVE_SIZE);
									moveCursor.SetFrame(MOVE_CURSOR);
									moveCursor.SetPath(world.GetPath(activeCreature.position, attackBlock.position), 0);
								}
								attackCursor.SetFrame(MELEE_ATTACK);
								attackCursor.visible = true;
								attackCursor.SetPosition(Vector3.Lerp(attackBlock.position, targetBlock.position, 0.5f) + cursorHeight, targetBlock.position - attackBlock.position);
							}
						}
					}
					break;
				case Command.Move:
					if(movementBlocks.Contains(targetedBlock)){
						moveCursor.SetSize(DEFAULT_SIZE);
						moveCursor.SetFrame(POINT_CURSOR);
						moveCursor.SetPath(world.GetPath(activeCreature.position, targetedBlock.position), 0);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Finishes a gesture like a tap, but a ranged attack fires only if the release point still
	/// passes the IsRangeLow check against the target.
	/// </summary>
	private void OnGameObjectSwipe(GameObject touchedObject, GameObject target, Vector3 point){

		if(focused) focused = false;
		else return;
		
		if(command == Command.Info);
		if(command == Command.Cast){
			BattleFieldBlock castBlock = world.GetBlock<BattleFieldBlock>(point);
			attackCursor.visible = false;
			// Cast mode ends before the spell is resolved; releasing off a valid target cancels
			// the spell and brings back the normal highlights.
			command = Command.None;
			HighlightCastBlocks(false);
			if(castBlocks.Contains(castBlock)){
				CastSpell(castBlock.element as Creature, magicScroll);
			}
			else{
				hud.UpdateMagicButtonView(null, castCount >= castPerSession);
				HighlightBlocks(true);
			}
		}
		else if(activeCreature != null){
			attackCursor.visible = false;
			moveCursor.visible = false;
			BattleFieldBlock targetedBlock = world.GetBlock<BattleFieldBlock>(point);

			switch(command){
			case Command.Attack:
				if(activeCreature.attackType == AttackType.Range){
					if(Utils.IsRangeLow(point, targetBlock.position, meleeAttackRange)){
						AttackCreature(targetBlock);
					}
				}
				else if(targetedBlock != null){
					if(targetedBlock == attackBlock || targetedBlock == targetBlock){
						AttackCreature(targetBlock, attackBlock);
					}
				}
				break;
			case Command.Move:
				if(movementBlocks.Contains(targetedBlock)){
					MoveCreature(targetedBlock);
				}
				break;
			}
		}
	}

	private void OnGameObjectTap(GameObject target, Vector3 point){

		if(focused) focused = false;
		else return;

		
		// Tapping a creature opens its info dialog with the info layer hidden while it is open;
		// tapping anything else leaves info mode.
		if(command == Command.Info){
			BattleFieldBlock battleFieldBlock = world.GetBlock<BattleFieldBlock>(point);
			if(battleFieldBlock != null && battleFieldBlock.element != null){
				Creature creature = battleFieldBlock.element as Creature;
				if(creature != null){
					gameCamera.cullingMask &= ~(1 << INFO_LAYER);
					// OnInfoDialogClosed removes this subscription, so repeated taps do not stack
					// handlers.
					hud.creatureInfoDialog.onClosed += OnInfoDialogClosed;
					hud.creatureInfoDialog.Show(creature);
				}
				else{
					SetInfoMode(false);
				}
			}
			else{
				SetInfoMode(false);
			}
		}
		else if(command == Command.Cast){
			BattleFieldBlock castBlock = world.GetBlock<BattleFieldBlock>(point);
			attackCursor.visible = false;
			command = Command.None;
			HighlightCastBlocks(false);
			if(castBlocks.Contains(castBlock)){
				CastSpell(castBlock.element as Creature, magicScroll);
			}
			else{
				hud.UpdateMagicButtonView(null, castCount >= castPerSession);
				HighlightBlocks(true);
			}
		}
		else if(activeCreature != null){
			attackCursor.visible = false;
			moveCursor.visible = false;
			BattleFieldBlock targetedBlock = world.GetBlock<BattleFieldBlock>(point);
		
			switch(command){
			case Command.Attack:
				if(activeCreature.attackType == AttackType.Range){
					// Unlike a swipe, a tap fires the ranged attack without checking the release
					// point.
					AttackCreature(targetBlock);
				}
				else if(targetedBlock != null){
					if(targetedBlock == attackBlock || targetedBlock == targetBlock){
						AttackCreature(targetBlock, attackBlock);
					}
				}
				break;
			case Command.Move:
				if(movementBlocks.Contains(targetedBlock)){
					MoveCreature(targetedBlock);
				}
				break;
			}
		}
		
	}

	/// <summary>
	/// Info mode is still active after the dialog closes, so the info layer is shown again.
	/// </summary>
	private void OnInfoDialogClosed(Dialog dialog){
		gameCamera.cullingMask += 1 << INFO_LAYER;
		dialog.onClosed -= OnInfoDialogClosed;
		((CreatureInfoDialog)dialog).Hide();
	}

	private void OnGameObjectDoubleTap(GameObject target, Vector3 point){

	}

	/// <summary>
	/// Applies the scroll with the result of battleScenario.CatchTurn() and the player's rank, then
	/// counts the cast; the creature's turn is not ended.
	/// </summary>
	private void CastSpell(Creature target, MagicScroll scroll){
		scroll.Apply(target, battleScenario.CatchTurn(), player.rank, true);
		castCount ++;
		hud.UpdateMagicButtonView(null, castCount >= castPerSession);
	}

	/// <summary>
	/// EndTurn runs first and activeCreature is cleared before the order is given, so gestures are
	/// ignored until the next OnUnitTurnStarted.
	/// </summary>
	private void MoveCreature(BattleFieldBlock block){
		EndTurn();
		Creature creature = activeCreature;
		activeCreature = null;
		creature.Move(block.position);
	}

	private void Defence(){
		EndTurn();
		Creature creature = activeCreature;
		activeCreature = null;
		creature.Defence();
	}

	private void AttackCreature(BattleFieldBlock target){
		EndTurn();
		Creature creature = activeCreature;
		activeCreature = null;
		creature.Attack((Creature)target.element, false);
	}

	/// <summary>
	/// GetAttackBlock can return null, so nothing happens unless both blocks exist. Striking from
	/// its own block is an in-place attack; otherwise the creature moves to the block and attacks.
	/// </summary>
	private void AttackCreature(BattleFieldBlock target, BattleFieldBlock block){
		if(target != null && block != null){
			EndTurn();
			Creature creature = activeCreature;
			activeCreature = null;
			if(block == creatureBlock){
				creature.Attack((Creature)target.element, false);
			}
			else{
				creature.Attack(block.position, (Creature)target.element);
			}
		}
	}

	public override int GetCreatureCount(){
		return 5;
	}

	/// <summary>
	/// Returns null for an empty slot or a troop with no creatures. Morale is troop morale plus
	/// player morale clamped to 0..MAX_MORALE, e.g. 3 + (-5) gives 0.
	/// </summary>
	public override Creature GetCreature(int index, BattleFieldBlock block){
		Army.Troop troop = player.army.GetTroop(index);
		if(troop != null && troop.count > 0){
			Quaternion rotation = Quaternion.Euler(defaultRotation);
			Creature creature = creatureResource.Instantiate(troop.type, block.position, rotation);
			int morale = Mathf.Clamp(player.army.GetMorale(troop, creature.moraleGroup) + player.morale, 0, Creature.MAX_MORALE);
			creature.troopIndex = index;
			creature.Init(troop.count, faction, rotation, player.attack, player.armor, player.speed, player.initiative, morale);
			creature.onTurnStarted += OnUnitTurnStarted;
			creature.onCountUpdated += OnCreatureCountUpdated;
			return creature;
		}
		return null;
	}

	/// <summary>
	/// Keeps the army's troop count in step with battle losses through troopIndex.
	/// </summary>
	private void OnCreatureCountUpdated (Creature creature, int count){
		player.army.UpdateTroop(creature.troopIndex, count);
	}

	/// <summary>
	/// creatureBlock must be set before UpdateMovementBlocks, and movement blocks before target
	/// blocks, because melee targets are judged by reachable blocks.
	/// </summary>
	private void OnUnitTurnStarted(Unit unit){
		activeCreature = (Creature)unit;
		creatureBlock = world.GetBlock<BattleFieldBlock>(activeCreature.position);
		UpdateMovementBlocks();
		UpdateTargetBlocks(activeCreature.attackType);
		HighlightBlocks(true);
		hud.Show();
	}

	/// <summary>
	/// Uses the current block lists, so it must run before they are rebuilt for the next creature.
	/// </summary>
	private void EndTurn(){
		HighlightBlocks(false);
		moveCursor.visible = false;
		attackCursor.visible = false;
		hud.Hide();
	}

	private void HighlightBlocks(bool value){
		// The active creature's own block is shown with the Cast type.
		if(creatureBlock != null) creatureBlock.SetType(value ? BattleFieldBlock.Type.Cast : BattleFieldBlock.Type.None);
		for(int i = 0; i < movementBlocks.Count; i++) movementBlocks[i].SetType(value ? BattleFieldBlock.Type.Move : BattleFieldBlock.Type.None);
		for(int i = 0; i < targetBlocks.Count; i++) targetBlocks[i].SetType(value ? BattleFieldBlock.Type.Attack : BattleFieldBlock.Type.None);
	}

	private void HighlightCastBlocks(bool value){
		// Ally spells colour their targets as Cast; any other target type uses Attack.
		for(int i = 0; i < castBlocks.Count; i++) castBlocks[i].SetType(
			value 
			? (magicScroll.target == MagicTarget.Allies) ? BattleFieldBlock.Type.Cast : BattleFieldBlock.Type.Attack
			: BattleFieldBlock.Type.None);
	}

	/// <summary>
	/// Collects blocks of living units of the opposing faction for Enemies and of the player's own
	/// faction for any other target type.
	/// </summary>
	private void UpdateCastTargets(MagicTarget magicTarget){
		castBlocks.Clear();
		List<Unit> units = battleScenario.units;
		for(int n = 0; n < units.Count; n ++){
			Unit unit = units[n];
			if(unit.alive && (magicTarget == MagicTarget.Enemies ? unit.faction != faction : unit.faction == faction)){
				castBlocks.Add(world.GetBlock<BattleFieldBlock>(unit.position));
			}
		}
	}

	/// <summary>
	/// Ranged attackers can target every living enemy. A melee target needs a block within
	/// meleeAttackRange of it that is the attacker's own block or reachable; the break adds each
	/// enemy once.
	/// </summary>
	private void UpdateTargetBlocks(AttackType attackType){
		targetBlocks.Clear();
		List<Unit> units = battleScenario.units;
		for(int n = 0; n < units.Count; n ++){
			Unit unit = units[n];
			if(unit.alive && unit.faction != faction){

				if(attackType == AttackType.Range){
					 targetBlocks.Add(world.GetBlock<BattleFieldBlock>(unit.position));   
				}
				else{
					List<BattleFieldBlock> neighbors = world.GetBlocksInRange<BattleFieldBlock>(unit.position, meleeAttackRange);		
					for(int m = 0; m < neighbors.Count; m ++){
						if(neighbors[m] == creatureBlock || movementBlocks.Contains(neighbors[m])){
							targetBlocks.Add(world.GetBlock<BattleFieldBlock>(unit.position));
							break;
						}
					}
				}
			}

		}
	}

	private void UpdateMovementBlocks(){
		// Air movement takes every block within the speed-derived range minus the creature's own
		// block; ground movement asks the world for available blocks within the raw speed.
		if(activeCreature.movement.type == Movement.Type.Air){
			movementBlocks = world.GetBlocksInRange<BattleFieldBlock>(activeCreature.position, GetRangeFromSpeed(activeCreature.speed));
			movementBlocks.Remove(creatureBlock);
		}
		else{
			movementBlocks = world.GetAvailableBlocksInRange<BattleFieldBlock>(activeCreature.position, activeCreature.speed);
		}
	}

	/// <summary>
	/// Returns null when the path comes back empty.
	/// </summary>
	private BattleFieldBlock GetAttackBlock(BattleFieldBlock targetBlock){
		if(Utils.IsRangeLow(activeCreature.position, targetBlock.position, meleeAttackRange)){
			return world.GetBlock<BattleFieldBlock>(activeCreature.position);
		}
		List<Vector3> path = world.GetPath(activeCreature.position, targetBlock.position);
		return (path.Count > 0) ? world.GetBlock<BattleFieldBlock>(path[0]) : null;
	}

	/// <summary>
	/// Returns null unless the finger's block lies within meleeAttackRange of the target. Among the
	/// own block and reachable blocks in range, it picks the one whose direction from the target
	/// makes the smallest angle with the direction to the finger. With the finger left of the
	/// target, a left neighbour gives 0° and a right one 180°, so the left wins. If no candidate
	/// qualifies, the target block itself is returned.
	/// </summary>
	private BattleFieldBlock GetAttackBlock(BattleFieldBlock targetBlock, Vector3 point){
		BattleFieldBlock block = world.GetBlock<BattleFieldBlock>(point);
		List<BattleFieldBlock> neighbors = world.GetBlocksInRange<BattleFieldBlock>(targetBlock.position, meleeAttackRange);

		if(neighbors.Contains(block)){
			
			BattleFieldBlock result = targetBlock;
			float minAngle = Mathf.Infinity;

			if(Utils.IsRangeLow(creatureBlock.position, targetBlock.position, meleeAttackRange)){
				result = creatureBlock;
				minAngle = Vector3.Angle(targetBlock.position - point, targetBlock.position - creatureBlock.position);
			}
			
			for(int i = 0; i < movementBlocks.Count; i ++){
				BattleFieldBlock currentBlock = movementBlocks[i];
				if(Utils.IsRangeLow(currentBlock.position, targetBlock.position, meleeAttackRange)){
					float angle = Vector3.Angle(targetBlock.position - point, targetBlock.position - currentBlock.position);
					
					if(angle < minAngle){
						result = currentBlock;
						minAngle = angle;
					}
				}
			}
			
			return result;
		}
		
		return null;
	}

}
