/*
 * Fills one score-table row, with title, points and days labels in a shared colour. The full
 * SetData sets indicator state 0, and the parameterless overload switches the row to state 1
 * without touching the labels.
 */
using UnityEngine;

public class UIScoreView : UIContainer
{
	const string TITLE_FORMAT = "{0}. {1}";
	const string POINTS_FORMAT = "{0} pts.";
	const string DAYS_FORMAT = "{0} days";

	public UIText titleLabel;
	public UIText pointsLabel;
	public UIText daysLabel;
	public UIIndicator type;

	public Color defaultColor = new Color(1f, 230f/255, 170f/255);
	public Color highlightColor = new Color(1f, 175f/255, 0);

	public void SetData()
	{
		type.SetState(1);
	}
	
	public void SetData(int index, string title, int points, int days, bool highlight = false)
	{
		titleLabel.color = highlight?highlightColor:defaultColor;
		// For example, index 3 with title "Top" becomes "3. Top", and 1200 points become "1200
		// pts.".
		titleLabel.text = string.Format(TITLE_FORMAT, 
										index,
										title);

		pointsLabel.color = highlight?highlightColor:defaultColor;
		pointsLabel.text = string.Format(POINTS_FORMAT, points);

		daysLabel.color = highlight?highlightColor:defaultColor;
		daysLabel.text = string.Format(DAYS_FORMAT, days);

		type.SetState(0);
	}
}
