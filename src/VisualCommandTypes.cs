/// <summary>
/// Visual command kinds for base enabling, repair steps and skins, with None at zero.
/// </summary>
public enum VisualCommandTypes
{
    None,
    SetBaseEnable,
    SetBaseDisable,
    SetRepairIndex,
    CompleteRepair,
    SetSkin,
}
