public delegate void OGBillingPurchaseSucceedDelegate(string productId);
public delegate void OGBillingPurchaseFailedDelegate(string error);
public delegate void OGBillingRestoreCompletedDelegate(bool isSucceed);

/// <summary>
/// The billing plug-in. The game reaches it through its debug panel buttons only.
/// </summary>
public interface IOGBilling
{
}
