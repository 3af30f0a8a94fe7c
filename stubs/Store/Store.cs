// Stands in for the game's Android in-app purchase plugin (the Java classes
// com.daltarix.library.inapppurchase.NFInAppPurchaseManager and NFInAppPurchaseTransactionHolder, reached
// through AndroidJavaClass) and the app store behind it. A store no one pays: every purchase request is
// answered as cancelled by the user (code 1), through the plugin's own message to the game object
// "InAppPurchaseManager" (onFinishedAppStoreProcess "code,,purchaseId,productId,transactionId,receipt,signature"),
// delivered in a later frame as UnitySendMessage is. Only a test's own call sets payNext: then the next request
// is paid and its transaction is held until the game removes it. The store has no product price list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Store
{
	const string Package = "com.daltarix.library.inapppurchase.";
	public const int UserCancelled = 1;

	/// <summary>Set by a test only: the next purchase request is paid.</summary>
	public static bool payNext;
	static readonly List<string[]> held = new List<string[]>();   // {purchaseId, storeType, productId, transactionId, receipt, signature}
	static int nextTransaction = 1;

	/// <summary>Makes the plugin's classes available (again after EngineHost.Reset); unpaid, nothing held.</summary>
	public static void Register()
	{
		payNext = false;
		held.Clear();
		AndroidJavaClass.RegisterStandIn(Package + "NFInAppPurchaseManager", Manager);
		AndroidJavaClass.RegisterStandIn(Package + "NFInAppPurchaseTransactionHolder", Holder);
		AndroidJavaClass.RegisterStandIn(Package + "NFInAppPurchaseTransaction", (member, args) =>
			member == "<init>" ? Transaction(held.First(t => t[0] == args[0].ToString())) : null);
	}

	static object Manager(string member, object[] args)
	{
		switch (member)
		{
			case "requestPurchasementToAppStore":   // (purchaseId, storeType, productId)
				string id = args[0].ToString(), product = args[2].ToString();
				if (!payNext)
				{
					Send("onFinishedAppStoreProcess", UserCancelled + ",," + id + "," + product + ",,,");
					return true;
				}
				payNext = false;
				int n = nextTransaction++;
				var t = new[] { id, args[1].ToString(), product, "store-" + n, "receipt-" + n, "signature-" + n };
				held.Add(t);
				Send("onFinishedAppStoreProcess", "0,," + id + "," + product + "," + t[3] + "," + t[4] + "," + t[5]);
				return true;
			case "purchaseCheck":   // (productId): the store owns no unfinished purchase beyond those held
				Send("SuccessPurchaseCheck", "");
				return null;
			default:   // InventoryDataLoad: no price list to answer with
				return null;
		}
	}

	static object Holder(string member, object[] args)
	{
		switch (member)
		{
			case "getTransactionList":
				return held.Select(t => new AndroidJavaObject(Package + "NFInAppPurchaseTransaction", t[0])).ToArray();
			case "removeTransaction":
				held.RemoveAll(t => t[0] == args[0].ToString());
				return null;
			default:
				return null;
		}
	}

	static System.Func<string, object[], object> Transaction(string[] t) => (member, args) =>
	{
		switch (member)
		{
			case "getTemporaryTransactionId": return int.Parse(t[0]);
			case "getAppStoreTypeId": return int.Parse(t[1]);
			case "getProductId": return t[2];
			case "getTransactionId": return t[3];
			case "getReceiptData": return t[4];
			case "getSignature": return t[5];
			default: return null;
		}
	};

	static void Send(string method, string value)
	{
		var go = new GameObject("UnitySendMessage");
		go.AddComponent<StoreMessage>().Set("InAppPurchaseManager", method, value);
	}
}

/// <summary>One UnitySendMessage from the plugin, delivered in the next frame's Update.</summary>
public class StoreMessage : MonoBehaviour
{
	string target, method, value;

	public void Set(string target, string method, string value)
	{
		this.target = target; this.method = method; this.value = value;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		var go = GameObject.Find(target);
		if (go != null) go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
