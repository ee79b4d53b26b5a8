namespace Match3
{
    /// <summary>
    /// Model for a tile type that never counts as a match.
    /// </summary>
    public class AlmondDropModel : DropModel
    {
        public AlmondDropModel(DropType type) : base(type) { }

        // IsMatch() is concerned with whether WE are a match for another type (or model)

        //له کے ساتھ کبھی میچ نہیں کھاتے ہیں

        public override bool IsMatch(DropType dropType)
        {
            return false;
        }

        // لہٰذا انہیں کسی بھی قسم کے (کسی ماڈل) کے ساتھ میچ نہیں کیا جا سکتا۔
        public override bool IsMatch(DropModel dropModel)
        {
            return false;
        }
    }
}
