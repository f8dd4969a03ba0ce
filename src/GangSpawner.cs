/*
 * Spawns a roaming gang when the hero is near or the spot is visible, unless the player's save
 * marks it defeated. Awake waits for the hero controller to initialise the hero. Then the spawner
 * checks range and fog of war, and if neither holds it checks again at each turn end until the
 * hero comes into range. SpawnGang clones the prefab, anchors it at this position and generates
 * its army.
 */
using UnityEngine;

public class GangSpawner : AObject{
	private const float RADIUS = 0.25f;

	public string id;
	public Gang gangPrefab;
	public Gang gang;
	public int level;
	public float leadership;
	public int magicPower;
	public int reward;
	public Color gizmisColor = Color.red;
	public float spawnRange = 1f;

	private string DEFEATED{
		get{ return string.Format ("player.{0}.enemy.{1}.defeated", Player.id, id); }
	}

	public bool defeated{
		get{ return PlayerPrefs.GetInt(DEFEATED, 0) > 0; }
		set{ PlayerPrefs.SetInt(DEFEATED, value ? 1 : 0); }
	}

	/// <summary>
	/// Searches every spawner in the scene and returns the reward of the first one with a matching
	/// id, or 0 when none matches.
	/// </summary>
	public static int GetReward(string id){
		GangSpawner[] spawners = (GangSpawner[]) FindObjectsOfType(typeof(GangSpawner));
		for(int i = 0; i < spawners.Length; i++){
			if(spawners[i].id == id){
				return spawners[i].reward;
			}
		}
		return 0;
	}

	private void Awake(){
		if(defeated){
			enabled = false;
		}else{
			HeroController heroController = HeroController.Find();
			if(heroController != null){
				heroController.onHeroInited += OnHeroInited;
			}
		}
	}

	private void OnHeroInited (HeroController heroController, Hero hero)
	{
		// Unsubscribing first means this check runs only once.
		heroController.onHeroInited -= OnHeroInited;
		if(Utils.IsQuadRangeLow(hero.position, position, spawnRange)){
			SpawnGang();
		}else{
			FogOfWar fow = FogOfWar.Find();
			if(fow != null && fow.IsVisible(position)){
				SpawnGang();
			}else{
				hero.onTurnEnded += OnHeroTurnEnded;
			}
		}
	}

	private void OnHeroTurnEnded (Hero hero)
	{
		if(Utils.IsQuadRangeLow(hero.position, position, spawnRange)){
			// The handler stays subscribed across turns until the hero is within spawnRange, then
			// removes itself so the gang spawns once.
			hero.onTurnEnded -= OnHeroTurnEnded;
			SpawnGang();
		}
	}
		
	private void SpawnGang(){
		gang = gangPrefab.Instantiate(position, rotation, id);
		gang.SetDefaultLocation(position);
		gang.GenerateArmy(level, leadership);
		gang.magicPower = magicPower;
	}

	[ContextMenu("Set location in the World")]
	protected void SetLocationInWorld(){
		World world = World.Find();
		if(world != null){
			position = world.GetPosition(world.GetLocationInWorld(position));
		}
	}

	private void OnDrawGizmos(){
		Gizmos.color = gizmisColor;
		Gizmos.DrawSphere(position, RADIUS);
	}

	private void OnDrawGizmosSelected(){
		World world = World.Find();
		if(world != null){
			position = world.GetPosition(world.GetLocationInWorld(position));
		}
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(position, new Vector3(spawnRange * 2, 0, spawnRange * 2));
	}
}
