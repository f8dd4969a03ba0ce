/*
 * Status bar showing money, current day and days left, with tab, exit and skip buttons whose
 * clicks it forwards as events. At start it stretches its border to the UI camera's full height.
 * Tab selection is kept as a single index, and SetSelectTab highlights only the button at that
 * index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatusBar : MonoBehaviour
{
	#region Constants

	const string DAY_FORMAT = "Day {0}";

	const string DAYS_FORMAT = "{0} Days Left";

	#endregion

	#region Events

	public event Action<PlayerStatusBar, int> onTabClicked;

	public event Action<PlayerStatusBar> onExitClicked;

	public event Action<PlayerStatusBar> onSkipClicked;

	#endregion

	#region Fields

	public UIText moneyLabel;

	public UIText daysLabel;

	public UIText dayLabel;

	public PlaneTreeEditor borderEditor;

	public List<UITabButton> tabButtons;

	public UIButton exitButton;

	public UIButton skipButton;

	/// <summary>
	/// -1 means no tab is selected; applied to the buttons in Start.
	/// </summary>
	int selectedTab = -1;

	#endregion

	#region Properties

	public int money
	{
		set
		{
			moneyLabel.text = value.ToString();
		}
	}

	public int days
	{
		set
		{
			daysLabel.text = String.Format(DAYS_FORMAT, value);
		}
	}

	public int day
	{
		set
		{
			dayLabel.text = String.Format(DAY_FORMAT, value);
		}
	}

	#endregion

	#region Unity lifecycle

	void Start()
	{
		var manager = UIManager.current;

		if (manager != null)
		{
			var size = borderEditor.size;
			var position = borderEditor.transform.position;

			// Orthographic size is half the view height, so doubling it spans the screen; the
			// border is then placed at world y 0.
			size.y = manager.uiCamera.orthographicSize * 2;

			position.y = 0;

			borderEditor.size = size;
			borderEditor.transform.position = position;
		}

		exitButton.onClicked += delegate(UIButton button) {
			Exit();
		};

		skipButton.onClicked += delegate(UIButton button) {
			Skip();
		};

		for (var i = 0; i < tabButtons.Count; i++)
		{
			tabButtons[i].onClicked += OnTabClicked;
		}

		SetSelectTab(selectedTab);
	}

	#endregion

	#region Methods

	void OnTabClicked(UITabButton tabButton)
	{
		// A button missing from the list gives -1, which deselects every tab.
		var index = tabButtons.IndexOf(tabButton);
		
		SetSelectTab(index);

		if (onTabClicked != null)
		{
			onTabClicked(this, index);
		}
	}

	/// <summary>
	/// Only deselects; no event is raised.
	/// </summary>
	public void CloseTab()
	{
		SetSelectTab(-1);
	}

	/// <summary>
	/// Same path as a click, for opening a tab from code so listeners still react.
	/// </summary>
	public void OpenTab(int index)
	{
		SetSelectTab(index);
		
		if (onTabClicked != null)
		{
			onTabClicked(this, index);
		}
	}

	void Exit()
	{
		if (onExitClicked != null)
		{
			onExitClicked(this);
		}
	}

	void Skip()
	{
		if (onSkipClicked != null)
		{
			onSkipClicked(this);
		}
	}

	void SetSelectTab(int value)
	{
		selectedTab = value;

		for (var i = 0; i < tabButtons.Count; i++)
		{
			tabButtons[i].selected = i == selectedTab;
		}
	}

	#endregion
}
