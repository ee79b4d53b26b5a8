/*
 * Smoothie model that reacts only to Neighbor triggers whose drop type is still in its dropTypes
 * list.
 */
namespace Match3
{
    public class SmoothieBlockModel : BlockModel
    {
        public override bool CheckTriggerSource(TriggerSource source, DropType sourceType = DropType.None)
        {
            if (source == TriggerSource.Neighbor && dropTypes.Contains(sourceType))
                return true;
            return false;
        }
    }
}
