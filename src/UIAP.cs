using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps Unity IAP. The handlers are read when the store answers, so they may be set after a call.
/// </summary>
public class UIAP : IStoreListener
{
    public static readonly UIAP instance = new UIAP();

    public Action<Product> onPurchased;
    public Action<Product, PurchaseFailureReason> onPurchaseFailed;
    public Action onRestoreCompleted;

    private IStoreController _controller;
    private IExtensionProvider _extensions;

    public bool inited
    {
        get { return _controller != null; }
    }

    public Product[] products
    {
        get { return _controller.products.all; }
    }

    public void Init(UIAPProductData[] products)
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var product in products)
        {
            builder.AddProduct(product.id, product.type);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void Purchase(string id)
    {
        _controller.InitiatePurchase(id);
    }

    /// <summary>
    /// Only a restore that brought back a product with a receipt counts as completed.
    /// </summary>
    public void RestorePurchases()
    {
        _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            if (result && Array.Exists(products, x => x.hasReceipt) && onRestoreCompleted != null)
            {
                onRestoreCompleted();
            }
        });
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        _extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("IAP initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (onPurchased != null)
        {
            onPurchased(e.purchasedProduct);
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        if (onPurchaseFailed != null)
        {
            onPurchaseFailed(product, reason);
        }
    }
}
