/*
 * Lists the player's magic scrolls in a page view and opens the item dialog with a scroll's name
 * and description when one is tapped. Show reloads the scroll list, then refreshes the page view,
 * which reads it back through GetElementCount and SetElement as its data source. Escape closes the
 * screen unless the item dialog is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicInfoScreen : ScreenController, UIPageViewDelegate
{
	#region Fields

	public UIButton doneButton;

	public UIPageView pageView;

	MagicController magicController;

	List<MagicScroll> playerScrolls = new List<MagicScroll>();

	ItemInfoDialog itemInfoDialog;

	bool isFocused;

	#endregion

	#region Unity lifecycle

	void Start()
	{
		magicController = MagicController.Find();

		itemInfoDialog = UIController.Find<ItemInfoDialog>();

		doneButton.onClicked += delegate(UIButton button) {
			Close();
		};

		pageView.onElementClicked += OnElementClicked;
	}

	#endregion

	#region Events

	void OnElementClicked(UIPageView pageView, int index)
	{
		var scroll = playerScrolls[index];

		// Added per click and removed on close, so this screen handles only closes of a dialog it
		// opened.
		itemInfoDialog.onClosed += OnInfoDialogClosed;
		
		itemInfoDialog.Show(scroll.name, scroll.description);
	}

	void OnInfoDialogClosed(Dialog dialog)
	{
		dialog.onClosed -= OnInfoDialogClosed;

		((ItemInfoDialog) dialog).Hide();
	}

	#endregion

	#region Methods

	public override void Show()
	{
		// Must come before Refresh, which reads the list through the delegate methods.
		playerScrolls = magicController.GetPlayerScrolls();
		pageView.Refresh(this);

		base.Show();
	}

	public int GetElementCount()
	{
		return playerScrolls.Count;
	}

	public void SetElement(int index, UIElement element)
	{
		var scroll = playerScrolls[index];
		var view = element.GetComponent<UIScrollButtonView>();

		view.title = scroll.name;
		view.count = scroll.count;
		view.icon = scroll.icon;
	}

	void Update()
	{
		if (view.show && !itemInfoDialog.show)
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
