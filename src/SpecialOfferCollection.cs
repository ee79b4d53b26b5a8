/*
 * Defines the special offer configuration record and a ScriptableObject asset listing offers. Each
 * offer reports its priority and weight for selection and checks its date, cycle, payment and
 * level windows in IsAvailable.
 */
using System;
using System.Collections.Generic;
using Core.Model;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SpecialOffer : IPrioritised, IWeighted
{
    public int Id;
    public string Name;
    public string Description;
    public int Priority;
    public int Probability;

    public int LevelMin;
    public int LevelMax;
    public int TotalPaymentMin;
    public int TotalPaymentMax;
    public int LastPaymentMin;
    public int LastPaymentMax;

    public int CycleTime;
    public int RealTimeSinceLastOffer;

    public int StartDate;
    public int EndDate;

    public string GoogleRefId;
    public string AppleRefId;

    public int Duration;
    public int OffAmount;


    /// <summary>
    /// Filled at runtime by matching the reference id against payment packages; kept out of both
    /// JSON and Unity serialization.
    /// </summary>
    [JsonIgnore]
    [NonSerialized]
    public Package PaymentPackage;

    public int GetPriority()
    {
        return Priority;
    }

    public int GetWeight()
    {
        return Probability;
    }

    /// <summary>
    /// This id is the key used to find the offer's payment package and to match successful
    /// purchases.
    /// </summary>
    public string GetReferenceId()
    {
        return GoogleRefId;
    }

    /// <summary>
    /// Every bound is inclusive, and a null history argument skips its check. Example: with
    /// lastShownTime 1000 and CycleTime 600, the offer is unavailable at now 1500 because 1600 &gt;
    /// 1500, and available again at now 1600. lastOfferTimePassed must be at least
    /// RealTimeSinceLastOffer, and lastPaymentTime must lie within LastPaymentMin..LastPaymentMax.
    /// </summary>
    public bool IsAvailable(int now, int? lastShownTime, int? lastOfferTimePassed, int? lastPaymentTime,
        int level, int totalPayment)
    {
        return PaymentPackage != null &&
               (StartDate <= now && now <= EndDate) &&
               (!lastShownTime.HasValue || !(lastShownTime + CycleTime > now)) &&
               (!lastOfferTimePassed.HasValue || (lastOfferTimePassed.HasValue && !(RealTimeSinceLastOffer > lastOfferTimePassed))) &&
               (!lastPaymentTime.HasValue || (lastPaymentTime.HasValue && !(LastPaymentMin > lastPaymentTime) && (lastPaymentTime.HasValue && !(lastPaymentTime > LastPaymentMax)))) &&
               LevelMin <= level && level <= LevelMax &&
               TotalPaymentMin <= totalPayment && !(totalPayment > TotalPaymentMax);
    }
}

[CreateAssetMenu]
public class SpecialOfferCollection : ScriptableObject
{
    public List<SpecialOffer> SpecialOffers;
}
