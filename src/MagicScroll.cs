/*
 * Base scroll: it holds display data and, through a lazily found Player, reads and spends the
 * player's stock keyed by the GameObject name.
 */
using UnityEngine;

public class MagicScroll : MonoBehaviour
{
	public Texture icon;

	public MagicTarget target;

	public int price;
	public string description;

	private Player playerReference;

	protected Player player
	{
		get
		{
			if (playerReference == null)
			{
				playerReference = Player.Find();
			}

			return playerReference;
		}
	}

	public int count
	{
		get { return player.GetScrollCount(name); }
	}

	/// <summary>
	/// The shown subclasses call this after scheduling their effect; consumable false casts without
	/// spending a scroll.
	/// </summary>
	public virtual void Apply(Creature creature, Turn turn, int rank, bool consumable = true)
	{
		if (consumable)
		{
			player.UseScroll(name);
		}
	}
}
