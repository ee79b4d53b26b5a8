namespace GracesGames.SimpleFileBrowser.Scripts
{
    /// <summary>
    /// Enum specifying the mode of the File Browser
    /// </summary>
    public enum FileBrowserMode
    {
        /// <summary>
        /// Save is 0, so a mode field that was never set reads as Save.
        /// </summary>
        Save,
        Load
    }

    /// <summary>
    /// Enum specifying the view mode of the File Browser
    /// </summary>
    public enum ViewMode
    {
        Landscape,
        Portrait,
    }
}
