/*
 * Editor layers take spaced numbers from Grid 0 to MetaExit 6000, alongside the editor's pointer
 * tool kinds.
 */
namespace Match3Editor
{
    public enum Layer
    {
        Grid = 0,
        Gnome = 1000,
        Floor = 2000,
        Drop = 3000,
        UpperDrop = 3500,
        Top = 4000,
        Wall = 4500,
        MetaEnter = 5000,
        MetaExit = 6000
    }

    public enum PointerType
    {
        None,
        Pen,
        Rectangle,
        SpawnPattern,
        Drag
    }
}
