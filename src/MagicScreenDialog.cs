/*
 * Dialog that lists the player's scrolls and reports the tapped one through onScrollSelected,
 * leaving what happens next to the listener. The list is reloaded each time the view appears. The
 * page view then pulls its rows back through GetElementCount and SetElement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicScreenDialog : Dialog, UIPageViewDelegate
{
	#region Fields

	public UIButton closeButton;

    public UIPageView pageView;

    MagicController magicController;

	List<MagicScroll> playerScrolls = new List<MagicScroll>();

    #endregion

	#region Events

	public event Action<MagicScreenDialog, MagicScroll> onScrollSelected;

	#endregion

	#region Unity lifecycle

	void Start()
    {
        magicController = MagicController.Find();

		closeButton.onClicked += delegate(UIButton button) {
			Close();
		};

		pageView.onElementClicked += OnElementClicked;
    }

	public override void ViewDidAppear()
	{
		// Reloaded on every appearance so the rows match the controller's list at opening time.
		playerScrolls = magicController.GetPlayerScrolls();
		pageView.Refresh(this);
	}

	#endregion

	#region Methods

	void OnElementClicked(UIPageView pageView, int index)
	{
		// The dialog stays open after a selection; closing it is left to the listener or the close
		// button.
		if (onScrollSelected != null)
		{
			onScrollSelected(this, playerScrolls[index]);
		}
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

	#endregion
}
