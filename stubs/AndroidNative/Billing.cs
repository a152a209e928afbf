// Stand-in for the Android plug-in's Google Play billing: connects, lists no products, and answers
// every purchase unpaid, as a failed purchase. Only a test's own call sets Pays; then a purchase
// succeeds with an order id beginning "GPA." and its consume succeeds. Answers come on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
  public string SKU;
  public string LocalizedPrice;
}

public class GooglePurchaseTemplate
{
  public string OrderId;
  public string SKU;
}

public class BillingResult
{
  public bool IsSuccess;
  public int response;
  public GooglePurchaseTemplate Purchase;
}

public class AndroidInventory
{
  public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class AndroidInAppPurchaseManager
{
  /// <summary>Only a test's own call sets this: the store takes the payment.</summary>
  public static bool Pays;

  const int BillingError = 6;
  static int orders;

  public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
  public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
  public static event Action<BillingResult> ActionProductPurchased = delegate { };
  public static event Action<BillingResult> ActionProductConsumed = delegate { };

  public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

  public AndroidInventory Inventory = new AndroidInventory();

  public void Connect() => Engine.later.Add(() => ActionBillingSetupFinished(new BillingResult { IsSuccess = true }));

  public void RetrieveProducDetails() => Engine.later.Add(() => ActionRetrieveProducsFinished(new BillingResult { IsSuccess = true }));

  public void Purchase(string SKU) => Engine.later.Add(() =>
  {
    Console.WriteLine("billing purchase " + SKU + (Pays ? " paid" : " unpaid"));
    ActionProductPurchased(Pays
      ? new BillingResult { IsSuccess = true, Purchase = new GooglePurchaseTemplate { OrderId = "GPA." + ++orders, SKU = SKU } }
      : new BillingResult { response = BillingError });
  });

  public void Consume(string SKU) => Engine.later.Add(() =>
  {
    Console.WriteLine("billing consume " + SKU);
    ActionProductConsumed(new BillingResult { IsSuccess = true, Purchase = new GooglePurchaseTemplate { SKU = SKU } });
  });
}
