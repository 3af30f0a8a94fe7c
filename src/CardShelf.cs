/*
 * Lists the special card deals from SpecialDealList and shows the time left until their reset.
 * Each Refresh restarts a countdown. After the reset time passes, the countdown waits briefly,
 * refetches the deals and calls Refresh again, so the cycle repeats for as long as the shelf runs.
 * OnShow refetches the deals and then refreshes the whole lobby GUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardShelf : SimpleListPresenter< SpecialDealList.BunchOfCards, DisplayedCardPresenter >
{
	public PresentTimeSpanValue presentResetTime;
	public CardPurchasePopup popup;
	public NewCount newCount;

	protected override void Refresh()
	{
		// Stops the previous countdown so repeated refreshes do not stack loops.
		StopAllCoroutines();
		StartCoroutine(Countdown());

		if (newCount != null)
		{
			newCount.Counting();
		}

		base.Refresh();
	}
	
	protected override IList< SpecialDealList.BunchOfCards > source{ get{ return SpecialDealList.Instance.cards; } }

	IEnumerator Countdown()
	{
		// The reset time is read only after the server-side static data has loaded.
		yield return LoadServerSideStaticDatas.WaitUntilLoadFinish;

		var resetTime = SpecialDealList.Instance.resetTime;
		yield return ServerClock.Instance.Countdown(resetTime, presentResetTime.Invoke);	// update time

		yield return new WaitForSeconds(2f);	// waiting for DealIsOver()

		yield return StartCoroutine(SpecialDealList.Instance.Refresh());			// wait for api success result

		Refresh();
		yield break;
	}

	public void ShowPurchasePopup(SpecialDealList.BunchOfCards product)
	{
		popup.Show(product);
	}

	public void OnShow()
	{
		StartCoroutine(ShowAux());		
	}

	IEnumerator ShowAux()
	{
		yield return StartCoroutine(SpecialDealList.Instance.Refresh());		
		LobbyGUIManager.Instance.Refresh();				
	}
}
