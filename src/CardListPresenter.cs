/*
 * Shows a deck as card sprites made from a template, resizing a pooled presenter list to the deck
 * size. It then asks the nearest UITable above it to lay out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardListPresenter : MonoBehaviour 
{
	[SerializeField]
	GameObject childRoot;
	[SerializeField]
	CardItemSprite template;

	PresenterList<CardItemSprite> list;
	
	public void Set(IList<int> deck)
	{
		// A null or empty deck changes nothing, so the previous cards stay.
		if(deck.IsNullOrEmpty()) {
			return;
		}
		if(list == null) {
			// Built on first use because it needs the serialized template and root.
			list = new PresenterList<CardItemSprite>(template, childRoot);
		}
		list.Resize (deck.Count);
		for(int i = 0; i < list.Count; ++i)
		{
			var cardType = deck[i];
			var item = list[i];
			item.Set(cardType);
			// Named by grade and type, for example grade 2 and type 105 gives "2.105.item".
			item.name = GetArrangeName(cardType);
		}
		
		UpdateTable();
	}

	static string GetArrangeName(int type)
	{
		var grade = StaticData.CardItemDataArchive.GetGrade(type);
		return string.Format("{0}.{1}.item", (int)grade, type);
	}
	
	void UpdateTable()
	{
		// Searches from the parent upward.
		var table = transform.parent.GetComponentInParent<UITable>();
		
		if(table == null)
			return;
		
		table.repositionNow = true;
	}
}
