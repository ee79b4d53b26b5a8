using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Saved section "SpecialOffers": the running offer (0: none) and each offer's history by id.
    /// </summary>
    public class FluxSpecialOffersData : SerializableData
    {
        public int ActiveOfferId;
        public Dictionary<string, FluxSpecialOfferData> SpecialOfferHistory = new Dictionary<string, FluxSpecialOfferData>();
    }

    /// <summary>
    /// When an offer was shown and bought last (server seconds) and how often it was bought.
    /// </summary>
    public class FluxSpecialOfferData
    {
        public int OfferId;
        public int LastShownTime;
        public int LastBuyTime;
        public int BuyCount;
    }
}
