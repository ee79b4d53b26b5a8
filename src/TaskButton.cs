/// <summary>
/// Main UI button that opens the task menu when pressed and leaves its text unchanged.
/// </summary>
public class TaskButton : BaseMainUIButton
{
	protected override void ButtonAction()
	{
		TaskMenu.Create();
	}

	protected override void SetText()
	{
		//Intentially not updating.
	}
}
