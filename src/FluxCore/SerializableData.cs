namespace FluxCore
{
    /// <summary>
    /// Base of the saved data sections (DataManager keys). Sections are plain JSON objects; this
    /// base holds no fields, so a section's public fields are exactly its saved values.
    /// </summary>
    public abstract class SerializableData
    {
    }
}
