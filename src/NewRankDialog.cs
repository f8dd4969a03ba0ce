/*
 * Promotion notice: the rank name and weekly salary are formatted into two labels, e.g. salary 250
 * reads "Your salary is increased to 250 gold per week."
 */
using UnityEngine;

public class NewRankDialog : Dialog {
    private const string PROMOTION_FORMAT = "King admires your bravery and promotes you to {0}.";
    private const string SALARY_FORMAT = "Your salary is increased to {0} gold per week.";

    public UIButton doneButton;

    public UIText rankLabel;
    public UIText salaryLabel;

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public void Show(string rank, int salary) {
        rankLabel.text = string.Format(PROMOTION_FORMAT, rank);
        salaryLabel.text = string.Format(SALARY_FORMAT, salary);

        Show();
    }
}
