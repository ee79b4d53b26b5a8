/*
 * Runtime progress for one target: its goal, the amount collected so far, and maxOnField.
 */
namespace Match3
{
    public class TargetModel
    {
        public TargetType targetType;
        public int goal;
        public int current;
        public int maxOnField;
    }
}
