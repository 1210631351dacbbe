/// <summary>
/// Surface points under the names the map flow uses; the numbers are those of
/// InAppPurchaseEventMonitor.SurfacePoint.
/// </summary>
public enum PurchaseSurafacingPoint
{
    SaleForMapScreen = 8
}
