/*
 * Keeps the VIP and no-ads flags in line with in-app subscriptions. Awake publishes this object as
 * Instance and restores the VIP flag from PlayerPrefs, so the flag is set before the store is
 * ready. Start then waits for the codeless IAP listener to finish initializing and checks each
 * configured product. A product counts only if it has a receipt, is a subscription, passes the
 * receipt check and reports isSubscribed as True; then both flags are set and saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UniRx;

public class VIPManager : MonoBehaviour
{
    /// <summary>
    /// Holds whichever VIPManager ran Awake last.
    /// </summary>
    public static VIPManager Instance;
  
    public BoolValue vipValue;
    public BoolValue noAdsValue;
    public string[] productIDs;

    private void Awake()
    {
        Instance = this;
        // Anything other than a stored 1, including a missing key, means false; the no-ads flag is
        // not restored here.
        vipValue.prop.Value = PlayerPrefs.GetInt("VIP", 0) == 1;
       
    }

    IEnumerator Start()
    {
        // Product lookups go through CodelessIAPStoreListener.Instance, so they wait here until it
        // reports that initialization is complete.
        yield return new WaitUntil(() => CodelessIAPStoreListener.initializationComplete);
    
        foreach (var id in productIDs)
        {
            SyncVip(id);
        }
    }

    /// <summary>
    /// Unknown IDs (a null product) and products without subscription info are skipped. A False or
    /// Unsupported result changes nothing, because this method only ever sets the flags to true.
    /// </summary>
    public void SyncVip(string productID)
    {
        var vipProduct = CodelessIAPStoreListener.Instance.GetProduct(productID);
        if(vipProduct != null)
        {
            var subscriptionInfo = GetSubscriptionInfo(vipProduct);
            if (subscriptionInfo != null)
            {
                var result = subscriptionInfo.isSubscribed();
                if (result == Result.True)
                {
                    
                    vipValue.prop.Value = true;
                    PlayerPrefs.SetInt("VIP", 1);

                    noAdsValue.prop.Value = true;
                    PlayerPrefs.SetInt("NoAds", 1);
                }
            }

        }
    }

    /// <summary>
    /// Returns the product's SubscriptionInfo, or logs the reason and returns null when the receipt
    /// is missing, the product is not a subscription, or the receipt fails the check. On success it
    /// also reports a cancelled subscription through SubscribeCancel.
    /// </summary>
    public static SubscriptionInfo GetSubscriptionInfo(Product item)
    {
        var controller = CodelessIAPStoreListener.Instance;
        // The Apple introductory-price data is keyed by store-specific ID and is requested before
        // the receipt checks, so it is fetched even for products that end up returning null.
        var intro_json = (controller.ExtensionProvider.GetExtension<IAppleExtensions>().GetIntroductoryPriceDictionary());

        if (item.receipt != null)
        {
            if (item.definition.type == ProductType.Subscription)
            {
                if (checkIfProductIsAvailableForSubscriptionManager(item.receipt))
                {
                    // This is null when there is no dictionary or no entry for this product's
                    // store-specific ID.
                    string intro_json_dict = (intro_json == null || !intro_json.ContainsKey(item.definition.storeSpecificId)) ? null : intro_json[item.definition.storeSpecificId];
                    SubscriptionManager p = new SubscriptionManager(item, intro_json_dict);
                    SubscriptionInfo info = p.getSubscriptionInfo();

                    Debug.Log("product id is: " + info.getProductId());
                    Debug.Log("purchase date is: " + info.getPurchaseDate());
                    Debug.Log("subscription next billing date is: " + info.getExpireDate());
                    Debug.Log("is subscribed? " + info.isSubscribed().ToString());
                    Debug.Log("is expired? " + info.isExpired().ToString());
                    Debug.Log("is cancelled? " + info.isCancelled());
                    Debug.Log("product is in free trial peroid? " + info.isFreeTrial());
                    Debug.Log("product is auto renewing? " + info.isAutoRenewing());
                    Debug.Log("subscription remaining valid time until next billing date is: " + info.getRemainingTime());
                    Debug.Log("is this product in introductory price period? " + info.isIntroductoryPricePeriod());
                    Debug.Log("the product introductory localized price is: " + info.getIntroductoryPrice());
                    Debug.Log("the product introductory price period is: " + info.getIntroductoryPricePeriod());
                    Debug.Log("the number of product introductory price period cycles is: " + info.getIntroductoryPricePeriodCycles());

                    // This runs on every successful lookup, so a cancelled subscription is
                    // reported each time the product is checked, including once per product at
                    // every start.
                    SubscribeCancel(info);

                    return info;
                }
                else
                {
                    Debug.Log("This product is not available for SubscriptionManager class, only products that are purchase by 1.19+ SDK can use this class.");
                }
            }
            else
            {
                Debug.Log("the product is not a subscription product");
            }
        }
        else
        {
            Debug.Log("the product should have a valid receipt");
        }

        return null;
    }

    /// <summary>
    /// Reports only when cancellation is True and an AnalyticSaga instance exists, passing along
    /// the introductory price.
    /// </summary>
    static void SubscribeCancel(SubscriptionInfo info)
    {
        if(info.isCancelled() == Result.True && AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.SubscribeCancel(info.getIntroductoryPrice());
        }
    }

    /// <summary>
    /// Decides from the raw receipt JSON whether SubscriptionManager can use it. The outer wrapper
    /// needs Store and Payload, Google Play payloads need three nested JSON layers, Apple, Amazon
    /// and Mac App Store receipts pass as they are, and any other store fails.
    /// </summary>
    private static bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
    {
        var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
        if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
        {
            Debug.Log("The product receipt does not contain enough information");
            return false;
        }
        var store = (string)receipt_wrapper["Store"];
        var payload = (string)receipt_wrapper["Payload"];

        if (payload != null)
        {
            switch (store)
            {
                case GooglePlay.Name:
                        {
                            // Google Play receipts nest JSON inside strings (payload, then json,
                            // then developerPayload), and each layer is decoded in turn.
                            var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
                            if (!payload_wrapper.ContainsKey("json"))
                            {
                                Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
                                return false;
                            }
                            var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
                            if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
                            {
                                Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
                                return false;
                            }
                            var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
                            var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
                            // Both trial fields must be present, but their values are not checked.
                            if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
                            {
                                Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
                                return false;
                            }
                            return true;
                        }
                case AppleAppStore.Name:
                case AmazonApps.Name:
                case MacAppStore.Name:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }
        else
        {
            return false;
        }
    }
}
