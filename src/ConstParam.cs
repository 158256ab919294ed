public static class ConstParam
{
	/// <summary>
	/// Item icon ids of the resources, in resource-type order 1 to 7 (GiftData.E_RESOURCE_TYPE:
	/// credit, stone, friend point, search ticket, employ ticket, coop point, force point), the
	/// same icons GiftButton shows for those resources.
	/// </summary>
	public enum RESOURCE_ICON
	{
		RESOURCE_KOBAN		= 91,
		RESOURCE_KIN		= 92,
		RESOURCE_KIZOKUKIN	= 96,
		RESOURCE_NANBANKIN	= 95,
		RESOURCE_GINNBUKI	= 93,
		ITEM_SIMAI_COIN		= 224,
		COIN_RANK_EVENT		= 312,
	}
}
