/*
 * Shows a long list through a fixed set of buttons, one page at a time. Refresh reads the element
 * count from the delegate, SetPage clamps the page and updates the arrows and the "page/pages"
 * label, and the delegate fills each button that has an element. Clicks are reported as list
 * indices, not button indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPageView : MonoBehaviour
{
	UIPageViewDelegate pageViewDelegate;
	
	public List<UIButton> buttons;
	public UIButton nextButton;
	public UIButton backButton;

	public UIText pagesLabel;
	int page;
	int pages;
	int elementCount;

	void Start()
	{
		nextButton.onClicked += a=>SetPage(page+1);
		backButton.onClicked += a=>SetPage(page-1);

		for(int i=0; i<buttons.Count; i++)
		{
			buttons[i].onClicked += OnButtonClicked;
		}
	}

	void OnButtonClicked(UIButton button)
	{
		// The list index is the button's position plus the page offset: with 4 buttons on page 2,
		// the second button gives 1 + 2*4 = 9.
		if(onElementClicked != null) onElementClicked(this, buttons.IndexOf(button) + page * buttons.Count);
	}

	public void Refresh(UIPageViewDelegate pageViewDelegate)
	{
		this.pageViewDelegate = pageViewDelegate;
		elementCount = pageViewDelegate.GetElementCount();
		// For example, 10 elements on 4 buttons give ceil(2.5) = 3 pages, and 0 elements give 0
		// pages.
		pages = Mathf.CeilToInt(elementCount/(float)buttons.Count);	

		// Refresh keeps the current page where possible, so reloading data does not jump back to
		// the first page.
		SetPage(Mathf.Clamp(page, 0, pages));
	}

	public void SetPage(int value)
	{
		// The upper bound never drops below 0, so an empty list stays on page 0 with both arrows
		// disabled and an empty label.
		page = Mathf.Clamp(value, 0, Mathf.Max(pages-1, 0));
		nextButton.disable = (page+1) >= pages;
		backButton.disable = (page) == 0;
		
		UpdateElements();

		pagesLabel.text = pages>0?string.Format("{0}/{1}", page+1, pages):string.Empty;
	}

	void UpdateElements()
	{
		for(int i=0; i<buttons.Count; i++)
		{
			var button = buttons[i];
			int index = i + page * buttons.Count;
			if(index < elementCount)
			{
				button.disable = false;
				pageViewDelegate.SetElement(index, button);
			}
			else
			{
				// Buttons past the last element are disabled and are not passed to the delegate.
				button.disable = true;
			}
		}
	}

	public event System.Action<UIPageView, int> onElementClicked;
}
