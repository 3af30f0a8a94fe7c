/// <summary>
/// Market (consumable) item types, in the order of the in-game item slots Slot1..Slot6. The values
/// are the market item ids (item_type) the server sends.
/// </summary>
public enum MarketType
{
	Bomb_item_1 = 1100001,
	Cut_Off = 1100002,
	Bomb_item_2 = 1100011,
	Freeze = 1100012,
	Bomb_item_3 = 1100024,
	Growth = 1100025,
}
