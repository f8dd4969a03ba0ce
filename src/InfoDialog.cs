/*
 * General information dialog with three layouts picked through the indicator: plain text (0),
 * title and info (1), and an army listing (2). The army layout widens the header frame to fit the
 * title and fills one creature row per troop slot.
 */
using UnityEngine;

public class InfoDialog : Dialog {
    const string DEFAULT_ENEMY = "Enemy Troops";

    public UIButton doneButton;

    public UIIndicator type;

    public UIText textLabel;
    public UIText titleLabel;
    public UIText infoLabel;
    public UIText nameLabel;

    public UITextRenderer headerRenderer;
    public PlaneNineEditor headerEditor;

    public CreatureInfo[] creatureInfos;

    public float minWidth = 320f;
    public float border = 64f;

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}
	
    public void Show(string text) {
        type.SetState(0);

        textLabel.text = text;

        Show();
    }

    public void Show(string title, string info) {
        type.SetState(1);
        titleLabel.text = title;
        infoLabel.text = info;

        Show();
    }

    /// <summary>
    /// Without a title the army layout uses the default enemy heading.
    /// </summary>
    public void Show(Army army) {
        Show(DEFAULT_ENEMY, army);
    }

    public void Show(string title, Army army) {
        type.SetState(2);
        nameLabel.text = title;

        Vector2 size = headerEditor.size;
        // Header width is the rendered title width plus border, never below minWidth; with the
        // defaults, text 300 wide gives 364 and text 200 wide gives 320.
        size.x = Mathf.Max(headerRenderer.textWidth + border, minWidth);
        headerEditor.size = size;

        // Loops over the display rows, so army.troops needs at least as many entries; troops with
        // a count of zero or less clear their row.
        for (int i = 0; i < creatureInfos.Length; i++) {
            Army.Troop troop = army.troops[i];
            if (troop.count > 0) {
                Creature creature = CreatureResource.GetCreatureByIndex(troop.type);
                creatureInfos[i].SetCreature(creature.name, troop.size, creature.icon);
            }
            else {
                creatureInfos[i].SetCreature(null);
            }
        }

        Show();
    }
}
