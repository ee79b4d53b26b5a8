/// <summary>
/// Why DataManager could not get the player's data: ShowConnectionPopup when the server must be
/// reached first.
/// </summary>
public enum DataErrorType
{
    ShowConnectionPopup
}
