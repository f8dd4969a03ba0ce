/*
 * Base for guarded sites whose army and defeated flag are stored in PlayerPrefs under per-player
 * keys. Init restores the packed army when one was saved. Otherwise it generates an army from
 * level and leadership and saves it at once, so the same army comes back on later loads. The enemy
 * property is null here, and subclasses override it.
 */
using UnityEngine;

public class Fortress : InteractiveElement {
	public Army army;
	public float leadership;
	public int level;

	protected string DEFEATED{
		get{ return string.Format ("player.{0}.enemy.{1}.defeated", Player.id, id); }
	}

	protected string ARMY{
		get{ return string.Format ("player.{0}.fortess.{1}.army", Player.id, id); }
	}

	public virtual bool defeated{
		get{ return PlayerPrefs.GetInt(DEFEATED, 0) > 0; }
		set{ PlayerPrefs.SetInt(DEFEATED, value ? 1 : 0); }
	}

	public virtual Enemy enemy{
		get{ return null; }
	}

	public override void Init ()
	{
		if(PlayerPrefs.HasKey(ARMY)){
			army = new Army(PlayerPrefs.GetString(ARMY));
		}else{
			ArmyGenerator generator = ArmyGenerator.Find();
			army = generator.Generate(level, leadership);
			PlayerPrefs.SetString(ARMY, army.Pack());
		}
	}

	public override void Act (Player player)
	{
		player.Enter(this);
	}

	[ContextMenu("Reset")]
	private void ResetArmy(){
		PlayerPrefs.DeleteKey(DEFEATED);
		PlayerPrefs.DeleteKey(ARMY);
	}
}
