/*
 * Base for full-screen panels. Show puts the panel's view on its UIScreen layer and raises
 * onShowed. Close only raises onClosed, leaving hiding to listeners.
 */
using System;
using UnityEngine;

public class ScreenController : MonoBehaviour
{
	#region Fields

	public UIElement view;

	public UIScreen screen;
	
	#endregion

	#region Events

	public event Action<ScreenController> onClosed;

	public event Action<ScreenController> onShowed;

	#endregion

	#region Methods

	public static T Find<T>() where T : ScreenController
	{
		// Returns null when no object of that type is loaded.
		return FindObjectOfType(typeof(T)) as T;
	}

	public virtual void Show()
	{
		screen.SetLayer(view);

		if (onShowed != null)
		{
			onShowed(this);
		}
	}

	public virtual void Close()
	{
		if (onClosed != null)
		{
			onClosed(this);
		}
	}

	#endregion
}
