/// <summary>
/// Positions from Down to Up, spaced by five: Down 5 through Up 45.
/// </summary>
public enum Side
{
    Down = 5,
    Left = 10,
    Leftin = 15,
    CenterLeft = 20,
    Center = 25,
    CenterRight = 30,
    Rightin = 35,
    Right = 40,
    Up = 45
}
