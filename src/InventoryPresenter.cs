/*
 * Shows InventoryItems as ItemButtons through the SimpleListPresenter base, which reads source.
 * Present swaps in a new item list and calls Refresh. FindButton returns the button at the item's
 * index in list, which gives the right button only if the buttons follow the order of items.
 */
using System.Collections.Generic;

public class InventoryPresenter : SimpleListPresenter<InventoryItem, ItemButton>
{
	IList<InventoryItem> items = new List<InventoryItem>();
	protected override IList<InventoryItem> source { get { return items; } }

	public void Present(IList<InventoryItem> items)
	{
		this.items = items;
		Refresh();
	}

	public void UpdateChildren()
	{
		// Each button redraws from its own item's current status.
		foreach (ItemButton button in list)
			button.UpdateButtonStatus();
	}

	public ItemButton FindButton(string id)
	{
		int index = items.FindIndex(delegate(InventoryItem item) { return item.id == id; });
		if (index < 0)
			return null;
		return list[index];
	}

}
