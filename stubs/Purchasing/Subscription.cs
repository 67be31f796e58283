// Stands in for Unity IAP's SubscriptionManager / SubscriptionInfo and the receipt reading behind them
// (UnityEngine.Purchasing.Security). Everything is computed from the product's receipt: with no
// receipt nothing is subscribed; receipts of stores other than Google Play answer Unsupported.
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// A Google Play receipt as Unity IAP wraps it: {"Store":"GooglePlay","Payload":"{json, signature,
    /// skuDetails}"}, where json is the purchase (productId, purchaseTime ms, purchaseState, autoRenewing,
    /// developerPayload {is_free_trial, has_introductory_price_trial}) and skuDetails the product
    /// (subscriptionPeriod, freeTrialPeriod, introductoryPrice, introductoryPricePeriod, introductoryPriceCycles).
    /// </summary>
    public class GooglePlayReceipt
    {
        public string productID;
        public DateTime purchaseDate;
        public int purchaseState;
        public bool autoRenewing;
        public bool isFreeTrial;
        public bool hasIntroductoryPriceTrial;
        public string subscriptionPeriod;
        public string freeTrialPeriod;
        public string introductoryPrice;
        public string introductoryPricePeriod;
        public long introductoryPriceCycles;

        /// <summary>null when the receipt is not a Google Play one.</summary>
        public static GooglePlayReceipt Parse(string receipt)
        {
            var wrapper = Obj(MiniJson.Parse(receipt));
            if (wrapper == null || (string)wrapper["Store"] != GooglePlay.Name)
            {
                return null;
            }
            var payload = Obj(wrapper["Payload"]);
            var purchase = Obj(payload?["json"]) ?? new JObject();
            var developer = Obj(purchase["developerPayload"]) ?? new JObject();
            var sku = Obj(payload?["skuDetails"]) ?? new JObject();
            return new GooglePlayReceipt
            {
                productID = (string)purchase["productId"],
                purchaseDate = DateTimeOffset.FromUnixTimeMilliseconds((long?)purchase["purchaseTime"] ?? 0).UtcDateTime,
                purchaseState = (int?)purchase["purchaseState"] ?? 0,
                autoRenewing = (bool?)purchase["autoRenewing"] ?? false,
                isFreeTrial = (bool?)developer["is_free_trial"] ?? false,
                hasIntroductoryPriceTrial = (bool?)developer["has_introductory_price_trial"] ?? false,
                subscriptionPeriod = (string)sku["subscriptionPeriod"],
                freeTrialPeriod = (string)sku["freeTrialPeriod"],
                introductoryPrice = (string)sku["introductoryPrice"],
                introductoryPricePeriod = (string)sku["introductoryPricePeriod"],
                introductoryPriceCycles = (long?)sku["introductoryPriceCycles"] ?? 0
            };
        }

        // A field holding JSON text, or the object itself.
        static JObject Obj(JToken t)
        {
            return t?.Type == JTokenType.String ? MiniJson.Parse((string)t) as JObject : t as JObject;
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum Result
    {
        True,
        False,
        Unsupported
    }

    public class SubscriptionManager
    {
        readonly Product product;

        /// <summary>intro_json: Apple's introductory-price details; Google Play receipts carry their own.</summary>
        public SubscriptionManager(Product product, string intro_json)
        {
            this.product = product;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            var receipt = product.receipt;
            if (receipt == null)
            {
                return new SubscriptionInfo(product.definition.id, Result.False);
            }
            var google = GooglePlayReceipt.Parse(receipt);
            return google == null
                ? new SubscriptionInfo(product.definition.id, Result.Unsupported)
                : new SubscriptionInfo(google, DateTime.UtcNow);
        }
    }

    public class SubscriptionInfo
    {
        readonly string productId;
        readonly DateTime purchaseDate;
        readonly DateTime expireDate;
        readonly DateTime now;
        readonly Result subscribed, expired, cancelled, freeTrial, autoRenewing, introPeriod;
        readonly string introPrice = "not available";
        readonly TimeSpan introPeriodLength;
        readonly long introCycles;

        internal SubscriptionInfo(string productId, Result all)
        {
            this.productId = productId;
            subscribed = expired = cancelled = freeTrial = autoRenewing = introPeriod = all;
        }

        /// <summary>
        /// A renewing subscription runs to the next billing date after now (free trial first, then whole
        /// periods); one that no longer renews ends after its trial, or after one period without trial,
        /// since the receipt records no renewal. A renewing one whose period is unknown counts as running.
        /// </summary>
        internal SubscriptionInfo(GooglePlayReceipt r, DateTime now)
        {
            this.now = now;
            productId = r.productID;
            purchaseDate = r.purchaseDate;
            var period = Period.Parse(r.subscriptionPeriod);
            var trialEnd = r.isFreeTrial ? Period.Parse(r.freeTrialPeriod).After(purchaseDate, 1) : purchaseDate;
            if (!r.autoRenewing)
            {
                expireDate = r.isFreeTrial ? trialEnd : period.After(purchaseDate, 1);
            }
            else if (period.IsZero)
            {
                expireDate = trialEnd > now ? trialEnd : DateTime.MaxValue;
            }
            else
            {
                expireDate = trialEnd;
                for (int k = 1; expireDate <= now; k++)
                {
                    expireDate = period.After(trialEnd, k);
                }
            }
            subscribed = Of(r.purchaseState == 0 && now < expireDate);
            expired = Of(now >= expireDate);
            cancelled = Of(!r.autoRenewing);
            autoRenewing = Of(r.autoRenewing);
            freeTrial = Of(r.isFreeTrial && now < trialEnd);
            var intro = Period.Parse(r.introductoryPricePeriod);
            introPeriodLength = intro.After(trialEnd, 1) - trialEnd;
            introCycles = r.introductoryPriceCycles;
            introPeriod = Of(r.hasIntroductoryPriceTrial && now >= trialEnd && now < intro.After(trialEnd, (int)introCycles));
            introPrice = r.introductoryPrice ?? introPrice;
        }

        static Result Of(bool b) => b ? Result.True : Result.False;

        public string getProductId() => productId;
        public DateTime getPurchaseDate() => purchaseDate;
        public DateTime getExpireDate() => expireDate;
        public Result isSubscribed() => subscribed;
        public Result isExpired() => expired;
        public Result isCancelled() => cancelled;
        public Result isFreeTrial() => freeTrial;
        public Result isAutoRenewing() => autoRenewing;
        public TimeSpan getRemainingTime() => subscribed == Result.True ? expireDate - now : TimeSpan.Zero;
        public Result isIntroductoryPricePeriod() => introPeriod;
        public string getIntroductoryPrice() => introPrice;
        public TimeSpan getIntroductoryPricePeriod() => introPeriodLength;
        public long getIntroductoryPricePeriodCycles() => introCycles;

        /// <summary>An ISO 8601 period as the store gives it, e.g. P1W, P1M, P3D, P1Y.</summary>
        readonly struct Period
        {
            readonly int years, months, days;

            Period(int years, int months, int days)
            {
                this.years = years;
                this.months = months;
                this.days = days;
            }

            public bool IsZero => years == 0 && months == 0 && days == 0;

            public static Period Parse(string iso)
            {
                var m = Regex.Match(iso ?? "", @"^P(?:(\d+)Y)?(?:(\d+)M)?(?:(\d+)W)?(?:(\d+)D)?$");
                if (!m.Success)
                {
                    return default;
                }
                int N(int g) => m.Groups[g].Success ? int.Parse(m.Groups[g].Value) : 0;
                return new Period(N(1), N(2), N(3) * 7 + N(4));
            }

            public DateTime After(DateTime start, int times)
            {
                return start.AddYears(years * times).AddMonths(months * times).AddDays(days * times);
            }
        }
    }
}
