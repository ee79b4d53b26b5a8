/*
 * DropModel for coloured drops that only passes its type to the base constructor.
 */
namespace Match3
{
    public class ColorDropModel : DropModel
    {
        public ColorDropModel(DropType type) : base(type) { }
    }
}
