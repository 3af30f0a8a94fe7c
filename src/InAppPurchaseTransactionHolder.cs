/*
 * Bridges to a Java-side transaction store through Unity's Android JNI classes. GetTransactionList
 * copies each stored Java object's getters into a C# Transaction, and RemoveTransaction deletes
 * one entry by its temporary ID. ClearTransactionList combines the two, fetching the list once and
 * then removing each entry with its own Java call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseTransactionHolder
{
	public class Transaction
	{
		/// <summary>
		/// This ID is the key RemoveTransaction passes to the Java store.
		/// </summary>
		public int temporaryTransactionId;
		public AppStoreType.Type appStoreType;
		public string productId;
		public string transactionId;
		public string receiptData;
		public string signature;
	}
	
	public static void ShowAllTransaction()
	{
		var list = GetTransactionList();
		
		for (int i = 0; i < list.Count; i++)
		{
		}
	}
	
	public static void RemoveTransaction(int temporaryTransactionId)
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseTransactionHolder");
		javaClass.CallStatic("removeTransaction", temporaryTransactionId);
	}
	
	/// <summary>
	/// With an empty list, the fetch is the only Java call made.
	/// </summary>
	public static void ClearTransactionList()
	{
		var transactionList = GetTransactionList();
		for (int i=0; i<transactionList.Count; i++)
			RemoveTransaction(transactionList[i].temporaryTransactionId);
	}

	public static List<Transaction> GetTransactionList()
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseTransactionHolder");
		// Each element is read through Java getter names, so those names must match the Java
		// class.
		AndroidJavaObject[] transactionList = javaClass.CallStatic<AndroidJavaObject[]>("getTransactionList");
		List<Transaction> list = new List<Transaction>();
		
		for (int i = 0; i < transactionList.Length; i++)
		{
			Transaction _t = new Transaction();
			_t.temporaryTransactionId		= transactionList[i].Call<int>("getTemporaryTransactionId");
			// The Java integer is cast straight to the enum: 2 becomes GOOGLE_PLAY, while a number
			// outside the enum stays as an unnamed value rather than NONE.
			_t.appStoreType 				= (AppStoreType.Type)transactionList[i].Call<int>("getAppStoreTypeId");
			_t.productId					= transactionList[i].Call<string>("getProductId"); 
			_t.transactionId				= transactionList[i].Call<string>("getTransactionId");
			_t.receiptData					= transactionList[i].Call<string>("getReceiptData");
			_t.signature					= transactionList[i].Call<string>("getSignature");
			list.Add(_t);
		}
		
		return list;
	}
}
