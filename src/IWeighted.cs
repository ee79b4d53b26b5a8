/// <summary>
/// An entry drawn at random in proportion to its weight; zero never gets drawn.
/// </summary>
public interface IWeighted
{
    int GetWeight();
}
