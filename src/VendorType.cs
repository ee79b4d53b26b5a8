/// <summary>
/// Social vendors a player can connect. Values start at 1: an unset vendor (0) counts as no vendor.
/// FacebookGame is the game login of Facebook; Facebook names the same service for the views.
/// </summary>
public enum VendorType
{
    Facebook = 1,
    FacebookGame = 2
}
