/*
 * Floating label above a creature that shows its unit count in faction color, with an optional
 * buff icon placed just right of the number.
 */
using UnityEngine;

public class CreatureInfoBar : AObject {

	//fields

	public UIText label;
	public UITextRenderer textRenderer;
	public Sprite buffSprite;

    private bool isBuffShowed;
    private bool isVisible = true;

	//properties

    public bool visibility
    {
        // The buff sprite shows only if the bar is visible and a buff is set. isBuffShowed
        // remembers the buff while the bar is hidden.
        set
        {
            isVisible = value;
            label.renderer.enabled = value;
            buffSprite.visible = value && isBuffShowed;
        }
    }

	public int count { 
		set { 
			label.text = value.ToString(); 

			Vector3 pos = buffSprite.localPosition;
			// Keeps the icon just clear of the centered text. A text width of 40 and a sprite size
			// of 16 give x = 28.
			pos.x = textRenderer.textWidth / 2 + buffSprite.size / 2;
			buffSprite.localPosition = pos;
		} 
	}

	public Color color { set { label.color = value; } }

	//functions

	public void SetBuff( int index ) {
		// The icon takes the bar's current visibility, so a hidden bar stays hidden.
		buffSprite.visible = isVisible;
        buffSprite.SetFrame(index);
        isBuffShowed = true;
	}
		
	public void HideBuff () {
		buffSprite.visible = false;
        isBuffShowed = false;
	}
}
