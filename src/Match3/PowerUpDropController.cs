/*
 * Drop controller subclass that adds no behaviour of its own.
 */
namespace Match3
{
    public class PowerUpDropController : DropController
    {
    }
}
