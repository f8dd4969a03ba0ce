/*
 * Timed popup showing a week's salary, castle tax, army cost and result. Whatever show is set to
 * is remembered in isVisible, but the popup appears only while the timer is running. FixedUpdate
 * hides it when the timer runs out.
 */
using UnityEngine;

public class WeeklyReport : UIContainer
{
	#region Constants

	const string WEEK_FORMAT = "Week #{0}";

	#endregion

	#region Fields

	public UIText weekLabel;

	public UIText salaryLabel;

	public UIText castleLabel;
	
	public UIText armyLabel;

	public UIText resultLabel;
	
	float timer;

	public float time = 5;

	bool isVisible;

	#endregion

	#region Unity lifecycle

	public override bool show
	{
		get
		{
			return base.show;
		}
		set
		{
			isVisible = value;

			// With the timer at zero, setting true is recorded but keeps the popup hidden.
			base.show = value && timer > 0;
		}
	}

	void FixedUpdate()
	{
		if (timer > 0)
		{
			// Inside FixedUpdate, Time.deltaTime yields the fixed step, so time is counted in
			// seconds.
			timer -= Time.deltaTime;
			
			if (timer <= 0)
			{
				base.show = false;
			}
		}
	}

	#endregion

	#region Methods

	public void Show(int week, int salary, int castle, int army, int result)
	{
		weekLabel.text = string.Format(WEEK_FORMAT, week);
		salaryLabel.text = salary.ToString();
		castleLabel.text = castle.ToString();
		armyLabel.text = army.ToString();
		resultLabel.text = result.ToString();

		timer = time;

		// The timer is reset first so the setter lets the report appear, but only if show was last
		// set true.
		show = isVisible && true;
		
		SoundManager.PlayClip(SoundManager.Clip.WeeklyReport);
	}

	#endregion
}
