using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using MiniJSON;

class InAppPurchaseManager : GenericSingleton<InAppPurchaseManager>
{
	public delegate void ErrorHandler(string errorMessage);

	public const string PurchaseNotification		= "{1} of {0} purchased";
	public const string PurchaseRestoreNotification= "{1} of {0} restored";

	static PurchaseServerInterface server
	{
		get { return GameServerManager.lobbyServer; }
	}

	static AppStoreType.Type appStoreType
	{
		get { return AppStoreType.Type.GOOGLE_PLAY; }
	}

	System.Action<PurchaseResult> updateUserData;

	int? currentPurchaseId = null;
	InAppPurchaseTransactionHolder.Transaction currentTransaction = null;

	public bool PurchaseProduct(string productId, System.Action<PurchaseResult> updateUserData)
	{
		if(this.updateUserData != null) return false;
		StartCoroutine(PurchaseProductProcess(productId, updateUserData));
		return true;
	}

	public WaitUntil waitUntilFinish
	{
		get { return new WaitUntil(() => updateUserData == null); }
	}

	IEnumerator PurchaseProductProcess(string productId, System.Action<PurchaseResult> updateUserData)
	{
		this.updateUserData = updateUserData;
		yield return StartCoroutine(CheckPendingPurchases(Error));
		yield return StartCoroutine(RequestPurchaseId(productId));
		yield return StartCoroutine(StartCharge(productId));
		yield return StartCoroutine(SendTransaction(currentTransaction, Error));
		this.updateUserData = null;
	}

	public bool ProcessPendingPurchases(System.Action<PurchaseResult> updateUserData)
	{
		if(this.updateUserData != null) return false;
		StartCoroutine(ProcessPendingPurchasesAux(updateUserData));
		return true;
	}

	IEnumerator ProcessPendingPurchasesAux(System.Action<PurchaseResult> updateUserData)
	{
		this.updateUserData = updateUserData;
		yield return CheckPendingPurchases(Error);
		this.updateUserData = null;
	}

	bool isWaitPending=true;

	void SuccessPurchaseCheck(string result) {
		isWaitPending = false;
	}

	IEnumerator CheckPendingPurchases(ErrorHandler onError)
	{
		var errorProcess = onError ?? Error;
		String playProductID = LocalPropertyManager.GetPurchaseTransaction();
		if(playProductID!=string.Empty) {
			isWaitPending = true;

			AndroidJavaClass javaClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseManager");
			javaClass.CallStatic("purchaseCheck", playProductID);
		}

		if(isWaitPending) {
			yield return null;
		}
		List<InAppPurchaseTransactionHolder.Transaction> transactions = null;
                #if !UNITY_EDITOR
		transactions = InAppPurchaseTransactionHolder.GetTransactionList();
                
		while (playProductID!=string.Empty && transactions.IsNullOrEmpty()) {
			yield return new WaitForSeconds(1f);
			transactions = InAppPurchaseTransactionHolder.GetTransactionList();
			playProductID = LocalPropertyManager.GetPurchaseTransaction();
		}
		if (transactions.IsNullOrEmpty()) yield break;
                #endif

		for (int i = 0; i < transactions.Count; i++)
		{
			yield return StartCoroutine(SendTransaction(transactions[i], errorProcess));
		}
	}
	
	IEnumerator SendTransaction(InAppPurchaseTransactionHolder.Transaction transaction, ErrorHandler onError)
	{
		if (transaction == null)
		{
			LocalPropertyManager.CancelPurchase();
			onError(chargingError);
			yield break;
		}
		
		PurchaseResult response = null;
		bool sendFinished = false;
		{
			ErrorResponse errorProcess = error => {
				if (error == GameServerError.Defined.PURCHASE_ERROR_INVALID_RECEIPT) {
					InAppPurchaseTransactionHolder.RemoveTransaction(transaction.temporaryTransactionId);
				}
				onError(error.ToString());
				sendFinished = true;
			};
			
			server.SendTransaction(transaction, result => {
				sendFinished = true;
				response = result;
			}, errorProcess);
			
			while (!sendFinished) {
				yield return null;
			}
		}
		
		if (response == null) yield break;
		
		if (updateUserData == null) {
			onError(givingError);
			yield break;
		}
		
		updateUserData(response);
		server.NotifyTransactionComplete(transaction);
		
		// 로컬 트랜잭션 상태 초기화
		LocalPropertyManager.SuccessPurchase();
		
		// 트랜잭션 홀더 상태 초기화
		InAppPurchaseTransactionHolder.RemoveTransaction(transaction.temporaryTransactionId);
		
		bool isPendingTransaction = transaction != currentTransaction;
		yield return StartCoroutine(NotifyTransaction(transaction.productId, isPendingTransaction));
	}
	
	static IEnumerator NotifyTransaction(string productId, bool isPending)
	{
		var product = StaticData.ShopSaleList.gems.Find(item => item.id == productId);
		var itemName = Localization.Get("Gems");
		var amount = product.amount;

		string message = isPending ? PurchaseRestoreNotification : PurchaseNotification;
		var popup = NotificationPopup.Popup(message, itemName, amount);
		yield return new WaitUntil(() => popup.isClosed);
	}
	
	IEnumerator RequestPurchaseId(string productId)
	{
		currentPurchaseId = null;
		
		server.RequestPurchaseId(productId, purchaseId =>
		{
			currentPurchaseId = purchaseId;
		}, error =>
		{
			Error(error.ToString());
		});
		
		while (currentPurchaseId == null) yield return null;
	}
	
	IEnumerator StartCharge(string productId)
	{
		currentTransaction = null;
		RequestPurchasementToAppStore(currentPurchaseId.Value, productId);
		LocalPropertyManager.SetPurchaseTransaction(productId);
		yield return new WaitUntil(() => currentTransaction != null);
	}
	
	void onFinishedAppStoreProcess(string resultData)
	{
		string[] dataList = resultData.Split(new char[] { ',' });
		
		int errorCode = ParseErrorFromNative(dataList[0]);
		
		var newTransaction = new InAppPurchaseTransactionHolder.Transaction();
		newTransaction.appStoreType			= appStoreType;
		newTransaction.temporaryTransactionId = int.Parse(dataList[2]);
		newTransaction.productId			= dataList[3];
		newTransaction.transactionId		= dataList[4];
		newTransaction.receiptData			= dataList[5];
		newTransaction.signature			= dataList[6];
		
		string errorLog = null;
		if (errorCode != 0) {
			errorLog = "An error returned from native.";
		} else if (newTransaction.temporaryTransactionId != currentPurchaseId.Value) {
			errorLog = "TransactionId mismatched.";
		}
		
		if (errorLog != null) {
			OnChargingError(errorLog, resultData);
		}
		
		currentTransaction = newTransaction;
	}
	
	void onFinishLoadProductInfo(string json)
	{
		var dic = Json.Deserialize(json) as Dictionary<string, object>;
		StaticData.ShopSaleList.AddRealGemPrice(dic);
	}

	private static int ParseErrorFromNative(string errorCode)
	{
		int result;
		if (!int.TryParse(errorCode, out result))
		{
			return DefaultErrorCodeFromNative;
		}
		return result;
	}
	
	void OnChargingError (string errorLog, string resultData)
	{
		server.SendChargingError(currentPurchaseId.Value, errorLog, resultData);
		LocalPropertyManager.CancelPurchase();
		Error(chargingError);
	}
	
	void Error(string errorMessageKey)
	{
		GenericSingleton<LobbyGUIManager>.Instance.PopupNotification(errorMessageKey);
		GenericSingleton<SoundManager>.Instance.PlaySoundEffect(StaticData.SoundArchive.Instance.purchaseFail, true);
		this.StopAllCoroutines();
		updateUserData = null;
	}

	bool ErrorWithReturn(string errorMessageKey)
	{
		Error(errorMessageKey);
		return false;
	}

	const string chargingState = "Purchase : Charging";
	const string giveItemState = "Purchase : Giving item";
	const string processPendingState = "Purchase : Process pending";
	
	const string chargingError = "PURCHASE_FAILED";
	const string requireLogin = "REQUIRE_LOGIN";
	const string givingError = "GIVE_ITEM_FAILED";


	public static bool RequestPurchasementToAppStore(int temporaryTransactionId, string productId)
	{
		try
		{	
			using (var javaClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseManager"))
			{
				int type = 2;

				return javaClass.CallStatic<bool>(
					"requestPurchasementToAppStore",
					temporaryTransactionId,
					type,
					productId);
			}
		}
		catch (AndroidJavaException e)
		{
			// 혹시나 예외가 발생했을 때, Default로 실패 결과를 리턴시키고 프로그램이 멈추지 않도록 예외를 삼킨다.
			var dummyResult = "9999,,0,AndroidJavaException.RequestPurchasementToAppstore,AndroidJavaException.RequestPurchasementToAppstore,AndroidJavaException.RequestPurchasementToAppstore," + e;
			GenericSingleton<LazyInvokeCallback>.Instance.Call(() => GenericSingleton<InAppPurchaseManager>.Instance.onFinishedAppStoreProcess(dummyResult));
			return false;
		}
	}

	private const int DefaultErrorCodeFromNative = -1;
	private static Action<string> NotifyCurrentProgress = message => NotificationPopup.PopupWithNoButton(message);

	public void ProductInfoLoad() {
		try
		{
			if ( StaticData.ShopSaleList.gems == null ) return;
			List<string> ids = new List<string>();
			foreach(var gem in StaticData.ShopSaleList.gems) {
				ids.Add(gem.id);
			}
			var json = Json.Serialize(ids);
			using (var javaClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseManager"))
			{
				javaClass.CallStatic("InventoryDataLoad", json);
			}
		}
		catch (AndroidJavaException)
		{

		}
	}
}
