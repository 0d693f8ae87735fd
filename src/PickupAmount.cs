/// <summary>
/// PickupGenerator maps each size to its amount.
/// </summary>
public enum PickupAmount
{
	CashSmall,
	CashBig,
	GoldSmall,
	GoldBig
}
