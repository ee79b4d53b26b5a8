using System;

namespace com.calnero.managers.exchangeManager
{
    /// <summary>
    /// One change of the player's possessions: Value is added to the amount of Type/SubType
    /// (negative to spend). Serialized in collections (rewards, prices) by its public fields.
    /// </summary>
    [Serializable]
    public class ExchangeData
    {
        public ExchangeType Type;
        public int SubType;
        public int Value;

        public ExchangeData()
        {
        }

        public ExchangeData(ExchangeType type, int subType, int value)
        {
            Type = type;
            SubType = subType;
            Value = value;
        }

        public override string ToString()
        {
            return Type + "/" + SubType + ": " + Value;
        }
    }
}
