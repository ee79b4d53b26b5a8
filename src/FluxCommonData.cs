using FluxCore;

/// <summary>
/// Saved section "Common": the player's name, pet name, level and payments; DataManager stamps the
/// last update.
/// </summary>
public class FluxCommonData : SerializableData
{
    public string Name;
    public string PetName;
    public int Level;
    public int TotalPayment;
    /// <summary>
    /// Server time (seconds) of the last save of this section.
    /// </summary>
    public long LastUpdateTime;
    /// <summary>
    /// Device that saved this section last.
    /// </summary>
    public string LastDevice;
}
