// Stands in for Unity IAP's IAPButton, as a billing stand-in: a purchase through the button answers unpaid; only a test's own call completes one.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        private void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(PurchaseProduct);
        }

        // No store is reached, so nothing is ever paid.
        public void PurchaseProduct()
        {
            onPurchaseFailed.Invoke(new Product(new ProductDefinition(productId)), PurchaseFailureReason.PaymentDeclined);
        }

        // Stand-in only, for tests: completes a purchase of the given product, as a paid store would.
        public void CompletePurchaseForTest(Product product)
        {
            onPurchaseComplete.Invoke(product);
        }
    }
}
