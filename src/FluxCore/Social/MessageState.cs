namespace FluxCore.Social
{
    /// <summary>
    /// An INVALID message is used up and no longer listed.
    /// </summary>
    public enum MessageState
    {
        VALID,
        INVALID
    }
}
