/// <summary>
/// 報酬の種類
/// </summary>
public enum RewardOneShotType
{
	/// <summary>
	/// None is zero, the default value of an unset field of this enum.
	/// </summary>
	None			= 0,
	Stone			= 1,
	EmployTicket	= 2,
	SearchTicket	= 3,
	Credit			= 4,
	FriendPoint		= 5,
	General			= 6,
	SengokuEquip	= 7,
	Weapon			= 8,
	Item			= 9,
	WarGod			= 10,
}
