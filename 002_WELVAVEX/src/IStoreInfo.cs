/// <summary>
/// Reports a store's payment type and market, and whether purchases must be consumable.
/// </summary>
public interface IStoreInfo
{
	PaymentType getPaymentType();
	bool mustConsumable();
	Market getMarket();
}
