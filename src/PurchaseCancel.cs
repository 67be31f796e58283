/*
 * Sends a payment-cancel analytics event with the product's localized price, only when a purchase
 * fails because the user cancelled it.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UniRx;

public class PurchaseCancel : MonoBehaviour
{
    public void OnParchaseCancel(Product product, PurchaseFailureReason failureReason)
    {
        if(failureReason == PurchaseFailureReason.UserCancelled)
        {
            if (AnalyticSaga.Instance != null)
            {
                AnalyticSaga.Instance.PayCancel((double)product.metadata.localizedPrice);
            }
        }
    }
}
