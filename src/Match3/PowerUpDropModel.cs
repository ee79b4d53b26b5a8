/*
 * Power-up drop model whose IsMatch overloads both return false, so it never matches a type or
 * another model.
 */
namespace Match3
{
    public class PowerUpDropModel : DropModel
    {
        public PowerUpDropModel(DropType type) : base(type) { }

        public override bool IsMatch(DropType dropType)
        {
            return false;
        }

        public override bool IsMatch(DropModel dropModel)
        {
            return false;
        }
    }
}
