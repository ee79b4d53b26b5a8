namespace BelviRio.Match3
{
    /// <summary>
    /// The debris an obstacle view leaves on the board when one of its layers breaks. The obstacle
    /// views import it; none names a kind of debris.
    /// </summary>
    public enum TrashType
    {
    }
}
