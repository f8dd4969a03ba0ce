/*
 * Town report tab that names the town's crypt in a rumour when one is given, and shows a general
 * robbers notice for null.
 */
using UnityEngine;

public class ReportScreen : ScreenController
{
    private const string ARTIFACT_FORMAT = "The citizens of the town are talking about legends of a powerful artifact in the tomb of {0}.";
    private const string DEFAULT_TEXT = "The citizens of the town are worrying about the number of robbers in this area.";

    public UIText infoLabel;

    public void SetInfo(Crypt crypt)
    {
        if (crypt != null)
        {
            infoLabel.text = string.Format(ARTIFACT_FORMAT, crypt.name);
        }
        else
        {
            infoLabel.text = DEFAULT_TEXT;
        }
    }
}
