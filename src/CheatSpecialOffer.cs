/*
 * Cheat with access to the special-offer data. Its Callback clears the offer history and sets the
 * active offer id to 0. It then writes the same data object back under the SpecialOffers key.
 */
using com.calnero.managers.cheatManager;
using FluxCore;
using FluxCore.DataGenerator;
using Zenject;

public class CheatSpecialOffer : BaseCheat
{
    [Inject]
    private DataManager _dataManager;

    [Inject]
    private FluxPaymentManager _fluxPaymentManager;

    [Inject]
    private SpecialOfferManager _specialOfferManager;

    private int? _lastOfferTime;

    private int? _lastPaymentTime;

    public override void ApplyCheat()
    {
    }

    private void Callback()
    {
        var fluxSpecialOffersData = _dataManager.GetFluxData<FluxSpecialOffersData>("SpecialOffers");
        fluxSpecialOffersData.SpecialOfferHistory.Clear();
        fluxSpecialOffersData.ActiveOfferId = 0;
        _dataManager.SyncFluxData("SpecialOffers", fluxSpecialOffersData, false);
    }
}
