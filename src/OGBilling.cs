/*
 * Wraps Unity IAP. Init registers every product in OGKey.OGBillingProductDataList and starts
 * asynchronous initialization, and the store then calls OnInitialized or OnInitializeFailed.
 * PurchaseProduct and RestorePurchases check network reachability, a shared busy flag and
 * initialization before asking the store to act. Results come back through ProcessPurchase,
 * OnPurchaseFailed or the restore callback, which report to the public delegates. The busy flag is
 * set before each store request and cleared by those callbacks or by a 15-second coroutine, and
 * _RegisterBackdoor adds debug buttons that drive these methods.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using SimpleJSON;

public class OGBillingProductData {
  public string ID;
  public string PriceString;
  public string CurrencyCode;
  public ProductType ProductType;
}
public class OGBilling : BasePlugin, IStoreListener, IOGBilling {
  /// <summary>
  /// Static, so one initialization serves every instance; IsInitialized checks that both fields are
  /// non-null.
  /// </summary>
  private static IStoreController m_StoreController;
  private static IExtensionProvider m_StoreExtensionProvider;
  /// <summary>
  /// Run by OnInitialized; OnPurchaseFailed uses it to retry a purchase after re-initializing.
  /// </summary>
  private Action OnInitSucceedCallBack;
  
  private bool m_isBusy = false;
  public OGBillingPurchaseSucceedDelegate OnPurchaseProductSucceedDelegate {
    get;
    set;
  }
  public OGBillingPurchaseFailedDelegate OnPurchaseProductFailedDelegate {
    get;
    set;
  }
  public OGBillingRestoreCompletedDelegate OnRestoreCompletedDelegate {
    get;
    set;
  }

  /// <summary>
  /// Filled by the AppLovin tracking path and logged by the backdoor receipt button.
  /// </summary>
  private string lastPurchaseReceiptString = string.Empty;
  private string googleLastPurchaseSignatureString = string.Empty;
  private string googleLastPurchaseJsonString = string.Empty;

  public override void Init() {
    // Each logging default is installed only when the caller has not assigned a handler, and this
    // happens before the initialization check, so a repeated Init call still fills in cleared
    // delegates.
    if (OnPurchaseProductSucceedDelegate == null) {
      this.OnPurchaseProductSucceedDelegate -= _OnPurchaseProductSucceedDelegate;
      this.OnPurchaseProductSucceedDelegate += _OnPurchaseProductSucceedDelegate;
    }
    if (OnPurchaseProductFailedDelegate == null) {
      this.OnPurchaseProductFailedDelegate -= _OnPurchaseProductFailedDelegate;
      this.OnPurchaseProductFailedDelegate += _OnPurchaseProductFailedDelegate;
    }
    if (OnRestoreCompletedDelegate == null) {
      this.OnRestoreCompletedDelegate -= _OnRestoreCompletedDelegate;
      this.OnRestoreCompletedDelegate += _OnRestoreCompletedDelegate;
    }

    if (IsInitialized()) { 
      if (LogEnabled) Debug.Log("!!!Already IsInitialized!!!");
      return;
    }
    if (LogEnabled) Debug.Log("Start Initial");
    // Busy stays set until OnInitialized or OnInitializeFailed clears it, or until 15 seconds
    // pass.
    SetIsBusyTrue();
    ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
    foreach (OGBillingProductData d in OGKey.OGBillingProductDataList) {
      builder.AddProduct(d.ID, d.ProductType);
    }
    // Initialization is asynchronous, with this object as the listener that receives the outcome.
    UnityPurchasing.Initialize(this, builder);
  }

  public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
    if (LogEnabled) Debug.Log("OnInitialized: PASS");
    m_StoreController = controller;
    m_StoreExtensionProvider = extensions;
    SetIsBusyFalse();
    // Busy is cleared first, so a retry queued here by OnPurchaseFailed passes PurchaseProduct's
    // busy check.
    if (OnInitSucceedCallBack != null) OnInitSucceedCallBack();
  }
  
  private bool IsInitialized() {
    return m_StoreController != null && m_StoreExtensionProvider != null;
  }

  public void OnInitializeFailed(InitializationFailureReason error) {
    if (LogEnabled) Debug.Log("OnInitializeFailed InitializationFailureReason:"
      + error);
    // The controller stays null, so the next purchase or restore request calls Init again.
    SetIsBusyFalse();
    // Purchasing has failed to initialize. Check InitializationFailureReason for more information.
  }

  public void PurchaseProduct(string productId) {
    // The checks run in order: with no network an alert is shown, a request already in flight is
    // dropped, and an uninitialized store triggers Init without queuing this purchase, so the
    // caller must ask again.
    if (Application.internetReachability == NetworkReachability.NotReachable) {
      ShowNoNetworkAlert();
      return;
    }

    if (m_isBusy) {
      if (LogEnabled) Debug.Log("[OGIap] PurchaseProduct OnRestoreProductFailed error:Some buying are run !!");
      return;
    }

    // If Purchasing has not yet been set up ...
    if (!IsInitialized()) {
      // ... report the situation and stop purchasing.
      if (LogEnabled) Debug.Log("BuyProductID FAIL. Not initialized.");
      Init();
      return;
    }

    // Look up the product in the product catalog
    Product product = m_StoreController.products.WithID(productId);

    // A product ID that is missing from the catalog or not currently sellable is only logged; no
    // failure delegate is called.
    if (product != null && product.availableToPurchase) {
      Debug.Log("Product Enable: "+product.definition.enabled + " Receipt: "+product.receipt);
      // If the look up found a product for this device's store and that product is ready to be sold ... 
      SetIsBusyTrue();
      if (LogEnabled) Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
      m_StoreController.InitiatePurchase(product);
    } else {
      // Otherwise ...
      if (LogEnabled) Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
    }
  }

  public void RestorePurchases() {
    if (Application.internetReachability == NetworkReachability.NotReachable) {
      ShowNoNetworkAlert();
      return;
    }

    if (m_isBusy) {
      if (LogEnabled) Debug.Log("[OGIap] PurchaseProduct OnRestoreProductFailed error:Some buying are run !!");
      return;
    }
    
    // If Purchasing has not yet been set up ...
    if (!IsInitialized()) {
      // ... report the situation and stop refile.
      if (LogEnabled) Debug.Log("RestorePurchases FAIL. Not initialized.");
      Init();
      return;
    }

    // If we are running on an Apple device ... 
    if (Application.platform == RuntimePlatform.IPhonePlayer ||
        Application.platform == RuntimePlatform.OSXPlayer || 
        Application.platform == RuntimePlatform.OSXEditor) {
      // ... begin restoring purchases
      SetIsBusyTrue();
      if (LogEnabled) Debug.Log("RestorePurchases started ...");

      // Fetch the Apple store-specific subsystem.
      var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
      
      // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
      // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
      apple.RestoreTransactions((result) => {
        // The first phase of restoration. If no more responses are received on ProcessPurchase then 
        // no purchases are available to be restored.
        if (LogEnabled) Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
        if (OnRestoreCompletedDelegate != null) OnRestoreCompletedDelegate(result);
        SetIsBusyFalse();
      });
    } else {
      // Otherwise ...
      if (LogEnabled) Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }
  }
  //===============
  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
    // Matching uses an exact ordinal comparison against every entry in
    // OGKey.OGBillingProductDataList.
    bool isFound = false;
    string purchasedProductID = args.purchasedProduct.definition.id;
    foreach (OGBillingProductData productData in OGKey.OGBillingProductDataList) {
      if (string.Equals(productData.ID, purchasedProductID, StringComparison.Ordinal)) {
        isFound = true;
      }
    }
    if (isFound) {
      if (LogEnabled) Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      // Invoked without a null check, so it relies on a handler being present, such as the default
      // one Init installs.
      this.OnPurchaseProductSucceedDelegate(args.purchasedProduct.definition.id);
      if (TechMgr.Remote.Config.AppLovinInAppPurchaseTrackEnable) {
        // The AppLovin report runs only when the remote config flag is on, and only after the
        // success delegate.
        _AppLovinTrackOnPurchaseSucceed(purchasedProductID, args);
      }
    } else {
      // Otherwise ...
      this.OnPurchaseProductFailedDelegate(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

      if (!args.purchasedProduct.availableToPurchase) {
        // Prodcut id returned by OGStorePurchase does not match any
        // of OGBillingProductDataList's product ids!
        if (LogEnabled) Debug.LogWarning("ERROR: Prodcut id returned by ProcessPurchase() does not match any of OGBillingProductDataList's product ids");
      }

    }
    // Return a flag indicating whether this product has completely been received, or if the application needs 
    // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
    // and when that save is delayed.
    SetIsBusyFalse();
    // Complete is returned for recognized and unrecognized products alike, so the store does not
    // deliver either one again.
    return PurchaseProcessingResult.Complete;
  }

  public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
    if (LogEnabled) Debug.LogWarning(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                                                   product.definition.storeSpecificId, failureReason));
    // A duplicate transaction on a consumable is handled by rebuilding the configuration,
    // re-initializing and retrying the same product once initialization succeeds; no failure
    // delegate is reported in that case.
    if (failureReason == PurchaseFailureReason.DuplicateTransaction &&
        product.definition.type == ProductType.Consumable) {
      if (Application.internetReachability == NetworkReachability.NotReachable) {
        ShowNoNetworkAlert();
        // Returning here skips SetIsBusyFalse below, so the busy flag clears only through the
        // 15-second coroutine.
        return;
      }
      ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
      foreach (OGBillingProductData d in OGKey.OGBillingProductDataList) {
        builder.AddProduct(d.ID, d.ProductType);
      }
      UnityPurchasing.Initialize(this, builder);
      // The callback is added after Initialize is called and sets the whole callback field to null
      // after its one retry, so a later initialization does not repeat the purchase.
      this.OnInitSucceedCallBack += () => { 
        PurchaseProduct(product.definition.id);
        OnInitSucceedCallBack = null;
      };
    } else {
      this.OnPurchaseProductFailedDelegate(string.Format("ProcessPurchase: FAIL. product: '{0}', Reason: '{1}'",
                                                         product.definition.id, failureReason));
    }

    SetIsBusyFalse();
  }

  #region helper methods
  private void SetIsBusyTrue() {
    m_isBusy = true;
    // The coroutine is started and stopped by name so that SetIsBusyFalse can cancel it; after 15
    // seconds with no store answer it clears the flag, so requests are not blocked indefinitely.
    StartCoroutine("SetIsBusyFalseCoroutine");
  }
  private void SetIsBusyFalse() {
    StopCoroutine("SetIsBusyFalseCoroutine");
    m_isBusy = false;
  }
  private IEnumerator SetIsBusyFalseCoroutine() {
    yield return new WaitForSeconds(15f);
    m_isBusy = false;
  }
  private void ShowNoNetworkAlert() {
    TechMgr.NativeHelper.ShowAlert(OGKey.NoInternetTitle,
                                   OGKey.NoInternetMessage,
                                   OGKey.NoInternetPositiveButton, (btnIndex) => { });
  }



  #region AppLovin Track
  private void _AppLovinTrackOnPurchaseSucceed(string productID, PurchaseEventArgs args) {
    Dictionary<string, string> eventParams = new Dictionary<string, string>();

    // Reads the "json" and "signature" keys of the receipt JSON; price and currency come from the
    // configured PriceString, not from the store.
    JSONNode jsonData = JSONNode.Parse(args.purchasedProduct.receipt);
    var googlePlayReceiptData = jsonData["json"].ToString();
    var googlePlaySignatureData = jsonData["signature"].ToString();

    // The entry exists here, because ProcessPurchase calls this only after finding the product ID
    // in the same list.
    string amount = _GetRevenueAmount(OGKey.OGBillingProductDataList.Find(x => x.ID == productID).PriceString);
    string currency = _GetRevenueCurrency(OGKey.OGBillingProductDataList.Find(x => x.ID == productID).PriceString);

    eventParams.Add("amount", amount);
    eventParams.Add("currency", currency);
    eventParams.Add("receipt_data", googlePlayReceiptData);
    eventParams.Add("receipt_data_signature", googlePlaySignatureData);

    lastPurchaseReceiptString = "Purchase Receipt: " + args.purchasedProduct.receipt;
    googleLastPurchaseSignatureString = "Signature: " + googlePlaySignatureData;
    googleLastPurchaseJsonString = "JSON Data: " + googlePlayReceiptData;

    if (LogEnabled) Debug.Log(lastPurchaseReceiptString);

    AppLovin.TrackEvent("iap", eventParams);

  }

  /// <summary>
  /// Returns the text after the first dollar sign, so "USD$0.99" gives "0.99"; without a dollar
  /// sign the index reaches the end and the result is empty.
  /// </summary>
  private string _GetRevenueAmount(string str) {
      int i = 0;
      for (i = 0; i < str.Length; ++i) {
        if (str[i] == '$') {
          ++i;
          break;
        }
      }
      return str.Substring(i, str.Length - i);
    }

  private string _GetRevenueCurrency(string str) {
      // Takes the first three characters, so "USD$0.99" gives "USD"; a string shorter than three
      // characters throws ArgumentOutOfRangeException.
      return str.Substring(0, 3);
  }

  #endregion
  #endregion


  #region Backdoor
  public override void _RegisterBackdoor() {
    
    // ignore backdoor panel if module not enabled
    if (!OGKey.EnableOGBilling || !OGKey.EnableAllTech) { return; }

    // The title must come first, because each button and spacing below is grouped under the most
    // recently added title.
    TechMgr.Backdoor.AddTitle("[ OGBilling ]");
    TechMgr.Backdoor.AddButton("Enable/Disable Logs", () => {
      LogEnabled = !LogEnabled;
      TechMgr.Backdoor.SetStatus("OGBilling Log Enabled = "+LogEnabled);
    });
    TechMgr.Backdoor.AddSpacing();
    // The IDs are hard-coded; an ID absent from the store catalog is only logged by
    // PurchaseProduct.
    TechMgr.Backdoor.AddButton("Buy Coin 50", () => { this.PurchaseProduct("coin_50"); });
    TechMgr.Backdoor.AddButton("Buy Coin 100", () => { this.PurchaseProduct("coin_100"); });
    TechMgr.Backdoor.AddButton("Buy Remove Ads", () => { this.PurchaseProduct("coin_removeads"); });
    TechMgr.Backdoor.AddSpacing();
    TechMgr.Backdoor.AddButton("IOS Restore", () => { this.RestorePurchases(); });
    TechMgr.Backdoor.AddSpacing();
    TechMgr.Backdoor.AddButton("Show No Network Alert", () => { ShowNoNetworkAlert(); });


    TechMgr.Backdoor.AddSpacing();
    // Logs the values saved by the last AppLovin-tracked purchase; they stay empty when tracking
    // is off.
    TechMgr.Backdoor.AddButton("Show Last IAP Receipt", () => {
      Debug.Log(this.googleLastPurchaseJsonString);
      Debug.Log(this.googleLastPurchaseSignatureString);
    });

    // Reinstalls any default logging handler that has been cleared, as Init does.
    TechMgr.Backdoor.AddButton("Set callbacks", () => {
      if (OnPurchaseProductSucceedDelegate == null) {
        OnPurchaseProductSucceedDelegate += _OnPurchaseProductSucceedDelegate;
      }
      if (OnPurchaseProductFailedDelegate == null) {
        OnPurchaseProductFailedDelegate += _OnPurchaseProductFailedDelegate;
      }
      if (OnRestoreCompletedDelegate == null) {
        OnRestoreCompletedDelegate += _OnRestoreCompletedDelegate;
      }
    });

  }

  /// <summary>
  /// The default handlers only write to the log.
  /// </summary>
  private void _OnPurchaseProductSucceedDelegate(string productId) {
    Debug.Log("_OnPurchaseProductSucceedDelegate ProductId: "+productId);
  }
  private void _OnPurchaseProductFailedDelegate(string error) {
    Debug.Log("_OnPurchaseProductFailedDelegate + error: "+error);
  }
  private void _OnRestoreCompletedDelegate(bool isSucceed) {
    if (isSucceed) {
      Debug.Log("_OnRestoreCompletedDelegate is Succeed!");
    } else {
      Debug.Log("_OnRestoreCompletedDelegate Failed!!!");
    }
  }
  #endregion
}
