/*
 * Chooses and tracks at most one active special offer. On start it loads the offer asset, links
 * each offer to its payment package, restores the active offer from persisted data, subscribes to
 * payments and rebinds timers. RequestNewSpecialOffer filters offers through IsAvailable, narrows
 * them by priority and picks one by weight, records the show in history, and starts a timer of the
 * offer's Duration. The offer ends when onTimeFinish runs or a matching payment succeeds; either
 * way the active id is cleared, the data is synced and the signal fires with false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using Core.Model;
using FluxCore;
using FluxCore.Adaptors;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

public sealed class SpecialOfferManager : BaseManager<SpecialOfferManager>, ITimeRegister, IPaymentSubscriber
{
    [Inject] private DataManager _dataManager;
    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private FluxPaymentManager _fluxPaymentManager;
    [Inject] private TimeManager _timeManager;
    [Inject] private SpecialOfferSignal _specialOfferSignal;

    private SpecialOfferCollection _specialOfferCollection;
    private SpecialOffer _activeOffer;

    /// <summary>
    /// Key of this manager's single time entry on its gameObject.
    /// </summary>
    private const string TimeEntryKey = "SpecialOffer";

    protected override bool CanInitialize()
    {
        return base.CanInitialize() && _dataManager.IsReady() && _fluxPaymentManager.IsReady() && _timeManager.IsReady();
    }

    protected override IEnumerator InitializeManager()
    {
        // The collection is assigned in the callback and only read after WaitForAssets.
        ReadCollection<SpecialOfferCollection>("SpecialOffers", collection => { _specialOfferCollection = collection; });

        yield return WaitForAssets();
        
        var paymentPackages = _fluxPaymentManager.GetPackages();
        foreach (var specialOffer in _specialOfferCollection.SpecialOffers)
        {
            // Offers with no matching package keep a null PaymentPackage, and IsAvailable then
            // rejects them.
            specialOffer.PaymentPackage =
                paymentPackages.Find(p => p.referenceId == specialOffer.GetReferenceId());
        }
        
        // LoadFluxData looks up ids in the collection, so it runs after the packages are linked.
        LoadFluxData();
        SetManagerReady();
        Subscribe();
    }
    
    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    protected override void LoadFluxData()
    {
        var fluxData = _dataManager.GetFluxData<FluxSpecialOffersData>("SpecialOffers");
        if (fluxData == null)
        {
            LogManager.sendLogErrorEvent("Cannot get flux special offer data");
            return;
        }
      
        // An ActiveOfferId of 0 means no offer; an id missing from the collection also leaves
        // _activeOffer null.
        if (fluxData.ActiveOfferId > 0)
        {
            _activeOffer = _specialOfferCollection.SpecialOffers.Find(offer => offer.Id == fluxData.ActiveOfferId);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        CancelSubscription();
    }

    public bool HaveActiveOffer()
    {
        return _activeOffer != null;
    }

    public SpecialOffer GetActiveSpecialOffer()
    {
        return _activeOffer;
    }

    /// <summary>
    /// Returns -1 when no offer is active; otherwise returns the seconds left on the offer's time
    /// entry.
    /// </summary>
    public int GetActiveOfferTimeLeft()
    {
        if (!HaveActiveOffer())
        {
            return -1;
        }

        var timeEntry = _timeManager.getActiveEntry(gameObject, TimeEntryKey);

        return timeEntry.GetSecondsToFinish();
    }

    public void RequestNewSpecialOffer()
    {
        if (HaveActiveOffer())
        {
            LogManager.sendLogErrorEvent("Special Offer is already activated, returning current");
            return;
        }
        
        var fluxData = _dataManager.GetFluxData<FluxSpecialOffersData>("SpecialOffers");
        if (fluxData == null)
        {
            LogManager.sendLogErrorEvent("Cannot get flux special offer data");
            return;
        }

        var level = _mockScoreManager.GetLevel();
        var currentTime = (int) Timestamp.GetServerTimeInSeconds();
        // Seconds since the most recent show of any offer, or null when the history is empty.
        // Example: now 5000 with last shows at 3000 and 4200 gives 800.
        var lastOfferTimePassed = fluxData.SpecialOfferHistory.Count > 0
            ? currentTime - fluxData.SpecialOfferHistory.Values.Max(specialOffer => specialOffer.LastShownTime)
            : (int?) null;
        var lastShownTimes =
            fluxData.SpecialOfferHistory.Values.ToDictionary(so => so.OfferId, so => so.LastShownTime);
        var totalPayment = _fluxPaymentManager.GetTotalPayment();
        var lastPaymentTime = _fluxPaymentManager.GetLastPaymentTime();
        // This elapsed time, not the raw timestamp, is what IsAvailable compares with
        // LastPaymentMin and LastPaymentMax.
        var lastPaymentTimePassed = lastPaymentTime.HasValue ? currentTime - lastPaymentTime : (int?) null;

        var availableOffers = _specialOfferCollection.SpecialOffers.Where(specialOffer =>
        {
            int lastShownTime;
            var lastShownTimeSafe = lastShownTimes.TryGetValue(specialOffer.Id, out lastShownTime) ?
                lastShownTime : (int?) null;
            return specialOffer.IsAvailable(currentTime, lastShownTimeSafe, lastOfferTimePassed, lastPaymentTimePassed,
                level, totalPayment);
        }).ToList();

        if (availableOffers.Count == 0)
        {
            return;
        }

        // The offers returned by GetMostPrioritised are passed to GetWeightedRandom; despite its
        // name, randomOfferId holds the chosen SpecialOffer.
        var mostPrioritised = availableOffers.GetMostPrioritised();
        var randomOfferId = mostPrioritised.GetWeightedRandom();
        
        FluxSpecialOfferData offerData;
        // History is keyed by the offer id as a string, and an entry is created the first time an
        // offer is shown.
        if (!fluxData.SpecialOfferHistory.TryGetValue(randomOfferId.Id.ToString(), out offerData))
        {
            offerData = new FluxSpecialOfferData {OfferId = randomOfferId.Id};
            fluxData.SpecialOfferHistory.Add(randomOfferId.Id.ToString(), offerData);
        }
        
        fluxData.ActiveOfferId = randomOfferId.Id;
        offerData.LastShownTime = currentTime;
        // The choice is persisted before the in-memory offer and timer are set.
        _dataManager.SyncFluxData("SpecialOffers", fluxData);

        _activeOffer = randomOfferId;
        // The offer's Duration sets the timer length, and the timer's finish calls onTimeFinish.
        _timeManager.updateAndReboundTimeEntry(gameObject, TimeEntryKey, randomOfferId.Duration, false);
        _specialOfferSignal.Fire(randomOfferId, true);
    }
    
    /// <summary>
    /// The in-memory offer is cleared first. If the persisted data is missing, the stored
    /// ActiveOfferId stays unchanged and no signal fires.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        var specialOffer = _activeOffer;
        _activeOffer = null;
        var fluxData = _dataManager.GetFluxData<FluxSpecialOffersData>("SpecialOffers");
        if (fluxData == null)
        {
            LogManager.sendLogErrorEvent("Cannot get flux special offer data");
            return;
        }

        fluxData.ActiveOfferId = 0;
        _dataManager.SyncFluxData("SpecialOffers", fluxData);
        _specialOfferSignal.Fire(specialOffer, false);
    }
    

    public void Subscribe()
    {
        _fluxPaymentManager.AddDelegate(this);
        // Rebinding picks up time entries that CancelSubscription unbound and froze, so a running
        // offer timer resumes.
        _timeManager.reboundAllUnboundedTimeEntries(gameObject);
    }

    public void CancelSubscription()
    {
        if (_fluxPaymentManager != null)
        {
            _fluxPaymentManager.RemoveDelegate(this);
        }

        if (_timeManager != null)
        {
            var timeEntry = _timeManager.getActiveEntry(gameObject, TimeEntryKey);
            if (timeEntry != null)
            {
                _timeManager.unboundAndFreezeTimeEntry(timeEntry);
            }
        }
    }

    /// <summary>
    /// Only purchases whose reference id matches an offer are handled. The history indexer needs an
    /// entry for that offer, which RequestNewSpecialOffer creates when the offer is shown.
    /// </summary>
    public void OnPaymentSuccess(Package package)
    {
        var specialOffer = _specialOfferCollection.SpecialOffers.Find(so => so.GetReferenceId() == package.referenceId);
        if (specialOffer == null)
        {
            return;
        }

        var fluxData = _dataManager.GetFluxData<FluxSpecialOffersData>("SpecialOffers");
        var offerData = fluxData.SpecialOfferHistory[specialOffer.Id.ToString()];
        offerData.LastBuyTime = (int)Timestamp.GetServerTimeInSeconds();
        offerData.BuyCount++;
        _activeOffer = null;
        fluxData.ActiveOfferId = 0;
        // The timer is deleted so onTimeFinish does not end the offer a second time.
        _timeManager.deleteTimeEntry(gameObject, TimeEntryKey);
        _dataManager.SyncFluxData("SpecialOffers", fluxData);
        _specialOfferSignal.Fire(specialOffer, false);
    }

    public void OnPaymentFailed(Package package, bool isUserCanceled)
    {
    }
}
