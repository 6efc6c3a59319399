/// <summary>
/// One platform's in-app purchase implementation, driven by Purchaser: prices, purchases and the
/// per-frame poll; results go to the callback set with SetPurchaseCallback.
/// </summary>
public abstract class PurchaserWorker
{
    public abstract void SetPurchaseCallback(Purchaser.PurchaseResultDelegator callback);

    public abstract void Update();

    public abstract string Price(Purchaser.IAPProduct item);

    public abstract void BuyProduct(Purchaser.IAPProduct product);
}
