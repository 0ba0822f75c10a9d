// Stand-in for the in-app store (UnityEngine.Purchasing and the game's store manager). Not a billing service: it
// charges nothing and answers every purchase with a failure; see README.md.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public Product(string productId) { }
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum IAPButtonType
    {
        Purchase,
        Restore
    }

    public class IAPButton : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public IAPButtonType buttonType = IAPButtonType.Purchase;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();
        public UnityEvent onRestoreComplete = new UnityEvent();

        private Button _button;

        void Start()
        {
            _button = GetComponent<Button>();
            if (_button != null) _button.onClick.AddListener(OnButtonClick);
        }

        void OnDestroy()
        {
            if (_button != null) _button.onClick.RemoveListener(OnButtonClick);
            _button = null;
        }

        private void OnButtonClick()
        {
            if (!this) return; // removed component whose listener is still on the button
            if (buttonType == IAPButtonType.Purchase) PurchaseProduct();
            else Restore();
        }

        public void PurchaseProduct()
        {
            IAPButtonStoreManager.Instance.InitiatePurchase(this);
        }

        // Nothing was ever bought, so nothing is restored.
        public void Restore()
        {
            onRestoreComplete.Invoke();
        }
    }

    public class RenveRioPurchaseEventArgs : EventArgs
    {
        public bool bundle;
        public int level_id;
    }

    // The store: every purchase is refused (PaymentDeclined) and OnPurchaseCompleted is never raised.
    public class IAPButtonStoreManager
    {
        public static IAPButtonStoreManager Instance { get; } = new IAPButtonStoreManager();

        private IAPButtonStoreManager() { }

#pragma warning disable CS0067 // never raised: nothing is ever paid
        public event EventHandler<RenveRioPurchaseEventArgs> OnPurchaseCompleted;
#pragma warning restore CS0067

        public void InitiatePurchase(IAPButton button)
        {
            var product = new Product(button.productId);
            Debug.Log("Purchase of " + button.productId + " declined: this build has no billing service.");
            button.onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
