/*
 * Cupcake model that reacts to Direct, Neighbor and Hammer triggers and ignores every other
 * source; the drop type plays no part.
 */
namespace Match3
{
    public class CupcakeBlockModel : BlockModel
    {
        public override bool CheckTriggerSource(TriggerSource source, DropType sourceType = DropType.None)
        {
            if (source == TriggerSource.Direct)
                return true;
            if (source == TriggerSource.Neighbor)
                return true;
            if (source == TriggerSource.Hammer)
                return true;
            return false;
        }
    }
}
