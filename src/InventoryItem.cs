/// <summary>
/// Wraps one EquippedItem with a selection state: Idle, Active, Blocked or Disabled. Status reads
/// Disabled whenever amount is zero or below, whatever state is stored. Use spends one and stores
/// Disabled. Block leaves Disabled items alone, and Activate also ignores Blocked ones, so an item
/// has to be unblocked before it can be selected.
/// </summary>
public class InventoryItem : ActiveItem
{
	EquippedItem data;
	Status _status;

	public InventoryItem(EquippedItem source)
	{
		data = source;
		status = Status.Idle;
	}

	public Status status
	{
		get
		{
			// The amount check comes first, so an item equipped with 0 reads Disabled from
			// construction onward.
			if (amount <= 0)
				return Status.Disabled;
			return _status;
		}
		private set { _status = value; }
	}

	public int amount
	{
		get { return data.amount; }
		private set { data.amount = value; }
	}

	public Command command { get { return data.command; } }
	public string id { get { return data.id; } }
	public int type { get { return data.info.id; } }
	public bool isCardItem
	{
		// An item counts as a card item when it has a non-empty levels collection; a null or empty
		// collection means a market item.
		get { return (data.levels != null && data.levels.Count != 0); }
	}
	public LollipopItemLevel Levels {get { return data.levels; }}

	/// <summary>
	/// Block(false) only turns Blocked back into Idle; an Active item stays Active.
	/// </summary>
	public void Block(bool enable)
	{
		if (status.Equals(Status.Disabled))
			return;

		if (enable)
			status = Status.Blocked;
		else if (status == Status.Blocked)
			status = Status.Idle;
	}

	public bool isActive { get { return status == Status.Active; } }

	public void Use()
	{
		if (status.Equals(Status.Disabled))
			return;

		// With amount 2, one Use leaves amount 1 but stores Disabled, so the item cannot be used
		// again in this duel.
		amount -= 1;
		status = Status.Disabled;
	}

	public void Activate(bool enable)
	{
		bool disabled = status.Equals(Status.Disabled) || status.Equals(Status.Blocked);

		if (disabled)
			return;

		if (enable)
			status = Status.Active;
		else
			status = Status.Idle;
	}

	public enum Status
	{
		Idle = 0,
		Active = 1,
		Blocked = 2,
		Disabled = 3,
	}
}
