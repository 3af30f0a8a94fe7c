/*
 * Offers to cover a gold shortfall with gems and tells the callback whether the player holds
 * enough gems.
 */
using UnityEngine;
using System;

public class EnoughGoldPopup : UIPopupBase
{
	public UILabel amountLabel;
	public NumberPresenter amount;
	public Action<bool> callback;
	private bool isBuy = true;
	 
	public void SetPopup(int totalPrice, Action<bool> callback)
	{
		this.callback = callback;

		var required = totalPrice - LocalPlayer.Lobby.golds;
		// Example: a price of 100 with 60 golds leaves 40 short. 40/18 is about 2.2, which rounds
		// up to 3 gems.
		var requiredGems = Mathf.CeilToInt(required/18f);
		isBuy = LocalPlayer.Lobby.gems >= requiredGems;

		amountLabel.color = isBuy? Color.white : Color.red;
		amount.SetValue(requiredGems);
		
		OpenPopup();
	}

	public void ConfirmBuy()
	{
		// The callback gets false when gems are short, so the caller can report the error.
		if(null != callback)
			callback(isBuy);
		
		Close();
	}
}
