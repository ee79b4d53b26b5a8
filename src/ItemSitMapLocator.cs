/// <summary>
/// Reservable locator subtype whose presence makes groups target pre-sit locators.
/// </summary>
public class ItemSitMapLocator : ReservableMapLocator
{
}
