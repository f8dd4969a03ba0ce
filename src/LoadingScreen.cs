/// <summary>
/// Activates the root state whose name matches this game object.
/// </summary>
public class LoadingScreen : UIController
{
	#region Methods

	public void Show()
	{
		var stateController = rootControler as UIStatesController;
		stateController.Show(name);
	}
	#endregion
}
