/*
 * Spell card whose setters write the title, count, price and icon straight to their views.
 */
using UnityEngine;

public class UISpellView : UIContainer
{
	public UIText titleLabel;
	public UIText countLabel;
	public UIText priceLabel;
	public UIView iconView;

	public string title { set { titleLabel.text = value; } }
	public int count { set { countLabel.text = value.ToString(); } }
	public Texture icon { set { iconView.texture = value; } } 
	public int price { set { priceLabel.text = value.ToString(); } } 
}
